/*
 * Implements the lootbox interface, but its only effect is deactivating its own game object; Load
 * and Start do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class LootboxGUIPurchaseObjectivePanel : MonoBehaviour, LootboxInterface {

	// Use this for initialization
	void Start () {
	
	}

	public void Load(){
	}

	public void disableMe(){
		gameObject.SetActive(false);
	}
}
