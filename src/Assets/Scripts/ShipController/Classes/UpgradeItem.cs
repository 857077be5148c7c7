/*
 * A serializable pair of an upgrade type and a level, used in UpgradeHolder's prerequisites.
 */
using UnityEngine;


	[System.Serializable]
	public class UpgradeItem{
		
		public SystemUpgradeType upgradeItem;
		public int level;
		
		
		
	}
