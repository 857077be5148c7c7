using UnityEngine;

// On the player's ship: the death sequence (CombatController.PlayerIsDead runs it) and the two ways
// back, a nanocore (UseNanocore) or a paid RU respawn (CompleteRURespawn: endless retry, challenge restart).
public class PlayerDiedAnimation : MonoBehaviour
{
	public string deathEffectTag;
	public GameObject[] hideOnDeath;
	public float deathScreenDelay = 2f;

	private EffectsItem deathEffect;

	void Start()
	{
		if (EffectsController.effectscontroller != null)
		{
			deathEffect = EffectsController.effectscontroller.GetParticleByID(deathEffectTag);
		}
	}

	public void Run()
	{
		MovementControl.control.BlockPlayerMovement();
		Rigidbody rb = GetComponent<Rigidbody>();
		if (rb != null)
		{
			rb.velocity = Vector3.zero;
		}
		if (deathEffect != null)
		{
			deathEffect.Emit(transform.position, transform.forward, 1, true);
		}
		ShowShip(false);
		Invoke("OpenDeathScreen", deathScreenDelay);
	}

	// Endless and story open their death screens here; a challenge ends through its DeathDefeat rule.
	private void OpenDeathScreen()
	{
		if (EndlessController.instance != null && EndlessController.instance.insideEndless)
		{
			EndlessGUIController.instance.OpenDeathScreen();
		}
		else if (ChallengeController.instance == null || !ChallengeController.instance.insideChallenge)
		{
			GuiController.report.DeathScreenGO.SetActive(true);
		}
	}

	public void UseNanocore()
	{
		LootboxController.instance.RespawnCores--;
		LootboxController.instance.RespawnCoresUsed++;
		LootboxController.instance.Save();
		Respawn();
	}

	public void CompleteRURespawn()
	{
		Respawn();
	}

	private void Respawn()
	{
		CancelInvoke("OpenDeathScreen");
		ShipController.control.gameHealth = ShipController.control.ShipHealth();
		ShipController.control.gameShield = ShipController.control.ShipShield();
		ShipController.control.hasDied = false;
		CombatController.combatcontroller.playerDied = false;
		ShowShip(true);
		MovementControl.control.UnblockPlayerMovement();
		if (GuiController.report != null && GuiController.report.DeathScreenGO != null)
		{
			GuiController.report.DeathScreenGO.SetActive(false);
		}
	}

	private void ShowShip(bool show)
	{
		foreach (GameObject part in hideOnDeath)
		{
			part.SetActive(show);
		}
	}
}
