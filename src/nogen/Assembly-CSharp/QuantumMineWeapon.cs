/*
 * Spawns a mine prefab at this object's position. The prefab is chosen from the ship's quantum
 * mine level on each Activate, and a ten-particle birth effect plays if one was found at Start.
 */
using System;
using UnityEngine;

public class QuantumMineWeapon : MonoBehaviour
{
	public GameObject mineLevelOne;

	public GameObject mineLevelTwo;

	public GameObject mineLevelThree;

	public string birthEffectString;

	private EffectsItem birthEffect;

	private GameObject curMine;

	private void Start()
	{
		CheckWeapon();
		if (birthEffectString != string.Empty)
		{
			birthEffect = EffectsController.effectscontroller.GetParticleByID(birthEffectString);
		}
	}

	private void CheckWeapon()
	{
		// Levels other than 1 to 3 leave curMine as it was.
		switch (ShipController.control.QuantumMinesLevel)
		{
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

	public void Activate()
	{
		CheckWeapon();
		UnityEngine.Object.Instantiate(curMine, base.transform.position, Quaternion.identity);
		if (birthEffect != null)
		{
			birthEffect.Emit(base.transform.position, base.transform.forward, 10, true);
		}
	}
}
