/*
 * Drops a mine prefab matching the ship's current mine level at this object's position. A birth
 * effect of ten particles is emitted if one was found.
 */
using UnityEngine;

public class MineWeapon : MonoBehaviour {


	public GameObject mineLevelOne;
	public GameObject mineLevelTwo;
	public GameObject mineLevelThree;

	public string birthEffectString;
	private EffectsItem birthEffect;

	private GameObject curMine;
	// Use this for initialization
	void Start () {
		CheckWeapon ();
		// The effect is looked up once in Start; an empty string skips the lookup, so Activate
		// emits nothing.
		if (birthEffectString != string.Empty) {
			birthEffect = EffectsController.effectscontroller.GetParticleByID (birthEffectString);
		}
	}

	/// <summary>
	/// A level outside 1–3 keeps the previously chosen prefab.
	/// </summary>
	void CheckWeapon() {
		switch (ShipController.control.mineLevel) {
		case 1:
			curMine = mineLevelOne;
			break;
		case 2:
			curMine = mineLevelTwo;
			break;
		case 3:
			curMine = mineLevelThree;
			break;
		}
	}

	public void Activate() {
		CheckWeapon ();
		Instantiate(curMine, transform.position, Quaternion.identity);
		if (birthEffect != null) {
			birthEffect.Emit(transform.position, transform.forward, 10, true);
		}
	}
}
