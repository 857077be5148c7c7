/*
 * Holds a list of ItemHealthManager components and applies the same damage and health multipliers
 * to each of them in one call.
 */
using UnityEngine;
using System.Collections.Generic;

public class EndlessBase : MonoBehaviour {

    public List<ItemHealthManager> ihms;

	void Start ()
	{
	
	}

    public void SetMultipliers(float damageMulti, float healthMulti)
    {
        for (int i = 0; i < ihms.Count; i++)
        {
            // The third argument is always 1 here.
            ihms[i].SetMultipliers(damageMulti, healthMulti, 1);
        }
    }

    public List<ItemHealthManager> GetIHMs()
    {
        return ihms;
    }
	
	
}
