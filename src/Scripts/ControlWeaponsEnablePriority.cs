/*
 * Gates a list of turrets on story flags like ControlWeapons, without overclocking, and with
 * enabling taking priority. Once the enable flag is seen the turrets are enabled and the disable
 * flag is never checked again. Before that, a set disable flag disables them once. Turrets start
 * disabled after their cooldown and bonus damage are snapshotted.
 */
using UnityEngine;
using System.Collections.Generic;

public class ControlWeaponsEnablePriority : MonoBehaviour {

	[Header("List of turrets here")]
	public GameObject[] weapons;
	[Header("Watch for a flag to enable list on")]
	public string enableOnFlag;
	[Header("Watch for a flag to disable list on")]
	public string disableOnFlag;


	protected StoryFlag enableFlag;
	protected StoryFlag disableFlag;
	protected List<ControlWeaponItem> weaponItems;
	protected ControlWeaponItem tempWeapon;

	/// <summary>
	/// Latches true on the first frame the enable flag is set, so enabling happens once and blocks
	/// the disable branch afterwards.
	/// </summary>
	private bool enableFlagSetAlready;

	// Use this for initialization
	void Start () {
		if(enableOnFlag != string.Empty){
			enableFlag = StoryController.controller.findFlagByTag(enableOnFlag);
		}
		if(disableOnFlag != string.Empty){
			disableFlag = StoryController.controller.findFlagByTag(disableOnFlag);
		}
		weaponItems = new List<ControlWeaponItem>();
		foreach(GameObject obj in weapons){
			ControlWeaponItem weapon = new ControlWeaponItem();
			weapon.animator = obj.GetComponentInChildren<Animator>();
			weapon.weaponScript = obj.GetComponentInChildren<BaseWeapon>();
			weapon.initialFireRate = weapon.weaponScript.coolDown;
			weapon.initialDamageBonus = weapon.weaponScript.getBonusDamage();
			weaponItems.Add(weapon);
		}
		disableAllWeapons();
	}

	// Update is called once per frame
	void Update () {
		// The enable check comes first, so when both flags are set in the same frame the turrets
		// end up enabled.
		if (enableFlag.set && !enableFlagSetAlready) {
			enableAllWeapons();
			enableFlagSetAlready = true;
		} else if (!enableFlagSetAlready) {
			if (disableFlag != null && disableFlag.set) {
				disableAllWeapons();
				disableFlag = null;
			}
		}

	}

	void resetWeaponStats(){
		Debug.Log("Resetting overclocked weapons");
		for(int i = 0; i < weaponItems.Count; i++){
			weaponItems[i].weaponScript.coolDown = weaponItems[i].initialFireRate;
			weaponItems[i].weaponScript.setBonusDamage( weaponItems[i].initialDamageBonus);
		}
	}

	void disableAllWeapons(){
		for(int i = 0 ; i < weaponItems.Count; i++){
			weaponItems[i].animator.enabled = false;
			weaponItems[i].weaponScript.enabled = false;
		}
	}
	
	void enableAllWeapons(){
		for(int i = 0 ; i < weaponItems.Count; i++){
			weaponItems[i].animator.enabled = true;
			weaponItems[i].weaponScript.enabled = true;
		}
	}

}
