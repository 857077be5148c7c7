/*
 * Teleports the ship a fixed distance along a chosen direction and rams everything on the way.
 * Boost plays departure effects and works out the landing point. It damages and pushes each enemy
 * in a path pathWidth wide once, and charges the ship shield damage per enemy hit. It then moves
 * the ship and applies an impulse. Start must have run for the hit effect to be available.
 */
using UnityEngine;
using System.Collections.Generic;

public class PhaseBoost : MonoBehaviour {


    public LayerMask asteroidLayer;
    public LayerMask blockEnemyFireLayer;
    public LayerMask enemyLayer;
    public float pathWidth;
	public string enemyHitEffectString;
	private EffectsItem enemyHitEffect;
    private float damage;
    private Vector3 vDirection;
    private RaycastHit[] hits;
    private RaycastHit info;
    private BaseEnemy be;
    private List<BaseEnemy> hitenemies;
    private Vector3 leftdir;

	// Use this for initialization
	void Start () {
		if (EffectsController.effectscontroller.GetParticleByID (enemyHitEffectString) != null) {
			enemyHitEffect = EffectsController.effectscontroller.GetParticleByID(enemyHitEffectString);
		}
	}

    public void Boost(Vector3 position, Rigidbody rb)
    {
        if (ShipController.control.controlscheme == ControlScheme.Fullscreen)
        {
            // In Fullscreen the input is a world point, so the direction runs from the ship to it;
            // otherwise the input is already a direction.
            vDirection = position - SetStaticShipObject.shipTransformCache.position;
        }
        else
        {
            vDirection = position;
        }

        ShipGraphics.instance.phaseAudio.Play();
		// Detached so the departure effect stays at the origin when the ship jumps.
		if (ShipGraphics.instance.phaseBoostOrigin.transform.parent != null) {
			ShipGraphics.instance.phaseBoostOrigin.transform.SetParent (null);
		}
		ShipGraphics.instance.phaseBoostOrigin.transform.position = SetStaticShipObject.shipTransformCache.position;
        ShipGraphics.instance.phaseBoostOrigin.transform.LookAt(SetStaticShipObject.shipTransformCache.position + vDirection, Vector3.up);
		ShipGraphics.instance.phaseBoostOriginAfterglow.transform.forward = SetStaticShipObject.shipTransformCache.forward;
		ShipGraphics.instance.phaseBoostOrigin.Play();

        Vector3 a = SetStaticShipObject.shipTransformCache.position;
        Vector3 b = (a + (vDirection.normalized * ShipController.control.PhaseBoostDistance()));
        Ray r = new Ray(b ,vDirection);

        if (Physics.Raycast(a, vDirection, out info, ShipController.control.PhaseBoostDistance(), blockEnemyFireLayer))
        {
            b = info.point - a;
            // The landing point stops 0.5 units short of the blocking hit; e.g. a hit 8 units away
            // lands the ship 7.5 units out.
            b = a + (b.normalized * (b.magnitude - 0.5f));
        }
        else if (Physics.SphereCast(r, 1, 1, asteroidLayer))
        {
            b = info.point - a;
            b = a + (b.normalized * (ShipController.control.PhaseBoostDistance() + 1));
        }

        hitenemies = new List<BaseEnemy>();
        Vector3 perp = Vector3.Cross(Vector3.up, vDirection);
        // Truncated to a whole number; e.g. ramming 20 × bonus 1.5 + phase bonus 5 gives 35.
        damage = (int)((ShipController.control.RammingDamage() * LootboxController.instance.GetBonusValue(LootboxBonusType.RammingDamage)) + ShipController.control.PhaseBoostDamageBonus());


        // The start point of the outermost ray, half the path width to one side of the ship.
        Vector3 rightvec = a - ((perp.normalized) * (pathWidth / 2));

        float dist = (a - b).magnitude;

        // Five parallel rays stepped by a quarter of the width span edge to edge; with pathWidth 4
        // they sit at −2, −1, 0, 1 and 2 from the centre line.
        for (int i = 0; i < 5; i++)
        {
            hits = Physics.RaycastAll(rightvec + ((perp.normalized *pathWidth)/4)*i, vDirection, dist, enemyLayer);

            for (int k = 0; k < hits.Length; k++)
            {
                be = hits[k].collider.gameObject.GetComponent<BaseEnemy>();

                // Stops an enemy crossed by several rays from being damaged or pushed more than
                // once.
                if (hitenemies.Contains(be))
                    continue;

                if (be != null)
                {
                    hitenemies.Add(be);
					be.DoDamage(null, damage, DamageType.Normal);
					// Only surviving enemies with a rigidbody are pushed, away from the ship's
					// starting position.
					if (be.IsDead () == false && be.rigidbody () != null) {
						be.rigidbody().AddExplosionForce(ShipController.control.PhaseBoostEnemyForce(), SetStaticShipObject.shipTransformCache.position, 500);
					}

					if(enemyHitEffect != null)
					{
						enemyHitEffect.Emit(be.transform.position, vDirection, 1, true);
					}
                }
            }


        }

        if (hitenemies.Count > 0)
        {
            // The cost scales with the number of enemies hit; e.g. shield damage 10 and 3 enemies
            // deduct 30.
            CombatController.combatcontroller.deductHealth((int)ShipController.control.PhaseBoostShieldDamage() * hitenemies.Count, SetStaticShipObject.shipTransformCache.position, true);
        }
        hitenemies.Clear();


        // The position is set directly rather than moved, so nothing between the two points blocks
        // the ship.
        SetStaticShipObject.shipTransformCache.position = b;

        // vDirection is not normalized, so in Fullscreen the impulse grows with the distance to
        // the chosen point.
        SetStaticShipObject.ship.GetComponent<Rigidbody>().AddForce(vDirection* ShipController.control.PhaseBoostMomentum(), ForceMode.Impulse);

		ShipGraphics.instance.phaseBoostArrive.Play ();


    }
}
