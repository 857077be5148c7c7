/*
 * A serializable record for one system upgrade: its tag and texts, its type and level, the
 * UpgradeItem prerequisites, the unlock cost and one optional named slider.
 */
using UnityEngine;

[System.Serializable]
public class UpgradeHolder {

	public string upgradeTag;
	public bool isSubsystemUpgrade;
	public string description;
	public string unlocks;
	public SystemUpgradeType upgradeType; 
	public int level;
	public UpgradeItem[] prerequisites;
	public int unlockCost;
	public bool sliderOneValid;
	public string sliderOneName;
	public float sliderOneValue;
	public float sliderOneUpgradeValue;

}
