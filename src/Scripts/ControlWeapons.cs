/*
 * Gates a list of turrets on story flags: at start it snapshots each turret's cooldown and bonus
 * damage and disables them, then each frame polls the enable, disable and overclock flags. Each
 * flag acts once and is then dropped, so later changes to it are ignored. Overclocking enables the
 * turrets, shortens their cooldown and raises their damage from the snapshots, then restores the
 * snapshots after overclockTimeAmount seconds.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Per-turret handles plus the coolDown and bonus damage read at start, which overclocking scales
/// and resetting restores.
/// </summary>
public class ControlWeaponItem{
	public BaseWeapon weaponScript;
	public Animator animator;
	public float initialFireRate;
	public float initialDamageBonus;
}

public class ControlWeapons : MonoBehaviour {

	[Header("List of turrets here")]
	public GameObject[] weapons;
	[Header("Overclocking turrets settings")]
	public string overclockOnFlag;
	public float overclockTimeAmount = 5f;
	public float damageMultiplier = 1f;
	public float fireRateMultiplier = 1f;
	[Header("Watch for a flag to enable list on")]
	public string enableOnFlag;
	[Header("Watch for a flag to disable list on")]
	public string disableOnFlag;


	protected StoryFlag enableFlag;
	protected StoryFlag disableFlag;
	protected StoryFlag overclockFlag;
	protected List<ControlWeaponItem> weaponItems;
	protected ControlWeaponItem tempWeapon;

	// Use this for initialization
	void Start () {
		// An empty tag leaves the flag null, so that action never happens.
		if(enableOnFlag != string.Empty){
			enableFlag = StoryController.controller.findFlagByTag(enableOnFlag);
		}
		if(disableOnFlag != string.Empty){
			disableFlag = StoryController.controller.findFlagByTag(disableOnFlag);
		}
		if(overclockOnFlag != string.Empty){
			overclockFlag = StoryController.controller.findFlagByTag(overclockOnFlag);
		}
		// An overclock flag already set at start is dropped, so turrets are not overclocked for a
		// flag raised before this object started.
		if(overclockFlag != null && overclockFlag.set){
			overclockFlag = null;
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
		// Turrets stay disabled until the enable or overclock flag is seen.
		disableAllWeapons();
	}

	// Update is called once per frame
	void Update () {
		if(enableFlag != null && enableFlag.set){
			enableAllWeapons();
			enableFlag = null;
		}
		if(disableFlag != null && disableFlag.set){
			disableAllWeapons();
			disableFlag = null;
		}
		if(overclockFlag != null && overclockFlag.set){
			enableAllWeapons();
			overclockAllWeapons();
			overclockFlag = null;
		}
	}

	void overclockAllWeapons(){
		Debug.Log("Overclocking weapons");
		for(int i = 0; i < weaponItems.Count; i++){
			if(fireRateMultiplier != 0){
				// Scales from the snapshot, not the current value, so repeated overclocks do not
				// compound: an initial coolDown of 2 with fireRateMultiplier 2 becomes 1. A
				// multiplier of 0 leaves that stat unchanged.
				weaponItems[i].weaponScript.coolDown = weaponItems[i].initialFireRate / fireRateMultiplier;
			}
			if(damageMultiplier != 0){
				weaponItems[i].weaponScript.setBonusDamage( weaponItems[i].initialDamageBonus * damageMultiplier);
			}
		}
		// Invoke calls resetWeaponStats by name after overclockTimeAmount seconds.
		this.Invoke("resetWeaponStats", overclockTimeAmount);
	}

	void resetWeaponStats(){
		Debug.Log("Resetting overclocked weapons");
		for(int i = 0; i < weaponItems.Count; i++){
			weaponItems[i].weaponScript.coolDown = weaponItems[i].initialFireRate;
			weaponItems[i].weaponScript.setBonusDamage( weaponItems[i].initialDamageBonus);
		}
	}

	/// <summary>
	/// Disabling the BaseWeapon component stops Unity calling its Update, so a disabled turret
	/// neither cools down nor fires.
	/// </summary>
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
