/*
 * Each time it is enabled, removes a damagePercent fraction of the current health, then
 * deactivates itself.
 */
using UnityEngine;

public class DamageIHM : MonoBehaviour {
	
	public ItemHealthManager ihm;
	
	public float damagePercent;

	void OnEnable () {
		if(ihm.health > 0f)
		{
			// Sections are reduced directly, bypassing takeDamage: with 0.25, a section at 80
			// drops to 60.
			if(ihm.healthSections.Length > 0)
			{
				for(int i = 0; i < ihm.healthSections.Length; i++)
				{
					ihm.healthSections[i].health -= ihm.healthSections[i].health * damagePercent;
				}
			}
			else
			{
				// Example: at health 100 with 0.25, this calls takeDamage(25).
				ihm.takeDamage(ihm.health * damagePercent);
			}
		}
		this.gameObject.SetActive(false);
	}
}
