/*
 * Lets the linked ItemHealthManager die once ButtonPushed runs; nothing here clears the flag.
 */
using UnityEngine;

public class AllowIHMDeathOnButtonPress : MonoBehaviour
{
	
	public ItemHealthManager theIHM;
	
	public void ButtonPushed()
	{
		theIHM.allowedToDie = true;
	}
}
