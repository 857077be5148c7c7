/*
 * A serializable record for one subsystem upgrade: display texts, subsystem type, level, cost
 * (5000 unless changed in the Inspector) and up to four named sliders. Each slider has a valid
 * flag and a value the Inspector limits to 0 to 1.
 */
using UnityEngine;

[System.Serializable]
public class SubSystemUpgradeHolder {

	public string friendlyName;
	public string descriptionText;
	public string upgradeText;
	public SubSystemType subSystem;
	public int level;
	public int cost = 5000;
	public bool sliderOneValid;
	public string sliderOneText;
	[Range (0,1)]
	public float sliderOneValue;
	public bool sliderTwoValid;
	public string sliderTwoText;
	[Range (0,1)]
	public float sliderTwoValue;
	public bool sliderThreeValid;
	public string sliderThreeText;
	[Range (0,1)]
	public float sliderThreeValue;
	public bool sliderFourValid;
	public string sliderFourText;
	[Range (0,1)]
	public float sliderFourValue;

}
