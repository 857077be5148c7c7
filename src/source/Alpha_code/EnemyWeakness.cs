using System;
using UnityEngine;

[Serializable]
public class EnemyWeakness
{
	public DamageType typeOfDamage;
	public float damageBonus; // For example 0.35f is 35% bonus to damage

	public EnemyWeakness() { }
}
