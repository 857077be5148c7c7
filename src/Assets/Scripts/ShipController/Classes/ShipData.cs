/*
 * Saves and loads the ship's persistent state as five BinaryFormatter files in
 * ShipController.control.savepath: PStats.dat, LevelD.dat, HardpointD.dat, SubSystemD.dat and
 * Inv.dat. Load reads each file with its FileLoad method and, only when that returns non-null,
 * copies the data onto the ShipController.control singleton with the matching Load method. Save
 * takes fresh snapshots from ShipController and writes each one with its Save method. A missing or
 * unreadable file skips only its own section and leaves that part of the controller as it was.
 * Both Load and Save need ShipController.control and its savepath to be set up first.
 */
using UnityEngine;
using System.Collections.Generic;

#pragma warning disable 219
#pragma warning disable 168
#pragma warning disable 162

public class ShipData
{
	public ShipData ()
	{
	}

	public void Load() {

		// When takeOverController is set, Load returns before any file is opened, so the
		// controller's current values are kept.
		if (ShipController.control.takeOverController) {

			return;

		}
		
		
		
		ShipController.ControlState controlState = FileLoadShipControlState ();
		if (controlState != null)
		{
			LoadShipState (controlState);
		}
		
		ShipController.LevelState [] levelState = FileLoadShipLevelState ();
		if (levelState != null)
		{
			LoadLevelState (levelState);
		}
		
		ShipController.HardpointState [] hardpointState = FileLoadHardpointState();
		if (hardpointState != null)
		{
			LoadHardpointState (hardpointState);
		}
		
		ShipController.SubSystemState [] systemState = FileLoadSubsystemState();
		if (systemState != null)
		{
			LoadSubsystemState(systemState);
		}
		
		
		ShipController.InventoryState [] inventoryState = FileLoadInventoryState();
		if (inventoryState != null)
		{
			LoadInventoryState(inventoryState);
		}
		
		
		
	}
	
	/// <summary>
	/// Copies each saved field onto the controller, with a few adjustments made on the way in.
	/// </summary>
	public void LoadShipState(ShipController.ControlState state) {
		
		ShipController.control.Resources = state.resources;
		// A negative saved resource count is made positive, so -500 loads as 500; zero and
		// positive values load unchanged.
		if (ShipController.control.Resources < 0)
		{
			ShipController.control.Resources = ShipController.control.Resources * -1;
		}
		ShipController.control.deathPulseLevel = state.deathPulseLevel;
		ShipController.control.deployableTurretLevel = state.deployableTurretLevel;
		ShipController.control.shotGunLevel = state.shotGunLevel;
		ShipController.control.cloakLevel = state.cloakLevel;
		ShipController.control.mineLevel = state.mineLevel;
		ShipController.control.BlackHoleGeneratorLevel = state.BlackHoleGeneratorLevel;
		ShipController.control.MothershipStrikeLevel = state.MothershipStrikeLevel;
		ShipController.control.PointDefenseLevel = state.PointDefenseLevel;
		ShipController.control.dashLevel = state.dashLevel;
		ShipController.control.powerLevel = state.powerLevel;
		ShipController.control.shieldLevel = state.shieldLevel;
		ShipController.control.hullLevel = state.hullLevel;
		ShipController.control.cargoLevel = state.cargoLevel;
		ShipController.control.turretLevel = state.turretLevel;
		ShipController.control.customLevel = state.customLevel;
		ShipController.control.currentLevel = state.currentLevel;
		ShipController.control.totalResourcesMine = state.totalResourcesMined;
		ShipController.control.enemiesKilled = state.totalEnemiesKilled;
		
		ShipController.control.musicEnabled = state.musicEnabled;
		ShipController.control.textSpeed = state.textSpeed;
		ShipController.control.subSystemLayout = state.layout;
		ShipController.control.allowZoom = state.allowZoom;
		ShipController.control.savedScore = state.savedScore;
		ShipController.control.chatRead = state.chatRead;
		ShipController.control.leaderboardSeason = state.leaderboardSeason;
		// hasLicense is only written when the saved value is true, so a saved false never clears a
		// license the controller already has.
		if (state.hasLicense) {

			ShipController.control.hasLicense = state.hasLicense;


		}

		ShipController.control.RepairLevel = state.repairLevel;
		ShipController.control.BatteryLevel = state.batteryLevel;

		ShipController.control.OneMillionRUPacksConsumed = state.onemillionrupacksconsumed;
		ShipController.control.FiveMillionRUPacksConsumed = state.fivemillionrupacksconsumed;
		ShipController.control.TenMillionRUPacksConsumed = state.tenmillionrupacksconsumed;
		ShipController.control.TwentyMillionRUPacksConsumed = state.twentymillionrupacksconsumed;
		ShipController.control.FiftyMillionRUPacksConsumed = state.fiftymillionrupacksconsumed;
		

		ShipController.control.controlscheme = state.controlScheme;
		ShipController.control.playedGameTime = state.timeSpentPlayingGame;
		
		ShipController.control.advancedTurretLevel = state.advancedTurretLevel;
		ShipController.control.gameVolume = state.audiovolume;
		
		ShipController.control.shieldMultiplierLevel = state.shieldMultiplierLevel;
		ShipController.control.shieldRechargeLevel = state.shieldRechargeLevel;
		ShipController.control.radarLevel = state.radarLevel;
		ShipController.control.cameraLevel = state.cameraLevel;
		ShipController.control.speedBonusLevel = state.speedBonusLevel;
		ShipController.control.rammingBonusLevel = state.rammingBonusLevel;
		ShipController.control.massDamageLevel = state.massDamageLevel;
		ShipController.control.energyDamageLevel = state.energyDamageLevel;
		ShipController.control.dronePowerLevel = state.dronePowerLevel;
		ShipController.control.droneSpeedBonusLevel = state.droneSpeedBonusLevel;
		ShipController.control.turretSpeedBonusLevel = state.turretSpeedBonusLevel;
		ShipController.control.turretPowerLevel = state.turretPowerLevel;

		
		ShipController.control.shardsAttained = state.shardsAttained;
		
		
		ShipController.control.DeployableRocketLevel = state.deployableRocketLevel;
		ShipController.control.DeployableRailLevel = state.deployableRailLevel;
		ShipController.control.DeployableDLALevel = state.deployableDLALevel;
		
		ShipController.control.AlternatorLevel = state.alternatorLevel;
		ShipController.control.SynthesizerLevel = state.synthesizerLevel;
		ShipController.control.ForwardBeamLevel = state.forwardBeamLevel;
		ShipController.control.TurboBoostLevel = state.turboBoostLevel;
		ShipController.control.OverclockLevel = state.overclockLevel;
		ShipController.control.TeleportLevel = state.teleportLevel;
		ShipController.control.QuantumMinesLevel = state.quantumMinesLevel;
		ShipController.control.PhaseBoostLevel = state.phaseBoostLevel;
		ShipController.control.experimentalTurretLevel = state.experimentalTurretLevel;
		ShipController.control.loadoutData = state.loadouts;
		// A null or empty loadout array is replaced with 12 slots, which the loop below fills.
		if (ShipController.control.loadoutData == null || ShipController.control.loadoutData.Length == 0)
		{
			ShipController.control.loadoutData = new LoadoutPack[12];
		}
		// Every null slot gets a new LoadoutPack with Init called, so no slot is null afterwards.
		// For example, a saved array of 3 with slot 1 null keeps length 3 and only slot 1 is
		// replaced.
		for (int i = 0; i < ShipController.control.loadoutData.Length; i++)
		{
			// ReferenceEquals tests the reference itself, so any == overload on LoadoutPack is not
			// involved.
			if (ReferenceEquals(ShipController.control.loadoutData[i], null))
			{
				ShipController.control.loadoutData[i] = new LoadoutPack();
				ShipController.control.loadoutData[i].Init();
			}
		}
		ShipController.control.TemporalFieldLevel = state.temporalFieldLevel;
		ShipController.control.TargetAcquisitionLevel = state.targetAcquisitionLevel;
		ShipController.control.RocketBarrageLevel = state.rocketBarrageLevel;
		ShipController.control.IONStormLevel = state.ionStormLevel;

			
	}	
	/// <summary>
	/// Returns the ControlState stored in PStats.dat. It returns null when the file does not exist
	/// or when deserializing it throws.
	/// </summary>
	public ShipController.ControlState FileLoadShipControlState() {
		
	
		
		if (System.IO.File.Exists(ShipController.control.savepath + "/PStats.dat") ) {
			
		
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter ();
							
			System.IO.FileStream file = System.IO.File.Open(ShipController.control.savepath+ "/PStats.dat", System.IO.FileMode.Open);
				ShipController.ControlState a = null;
				try {
		
					// The cast is inside the try, so a file that holds some other type also gives
					// null instead of an exception.
					a = (ShipController.ControlState)binaryFormatter.Deserialize(file);
				} catch (System.Exception e) {
				
					a = null;
				}	
	
			
									// The stream is closed after the try, both on success and
									// after a caught failure.
									file.Close();
						
				return a;

	
		}

			else {
		
				return null;
		
		
		}
	}
		
		
	
	
	/// <summary>
	/// Same pattern as FileLoadShipControlState, for the level array in LevelD.dat.
	/// </summary>
	public ShipController.LevelState[] FileLoadShipLevelState() {
		
		if (System.IO.File.Exists(ShipController.control.savepath + "/LevelD.dat")) {
			
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter ();
				
			System.IO.FileStream file = System.IO.File.Open( ShipController.control.savepath + "/LevelD.dat", System.IO.FileMode.Open);
					
			
			
					ShipController.LevelState[] a = null;
					
					try {
						

						a = (ShipController.LevelState[])binaryFormatter.Deserialize(file);
					} catch (System.Exception e) {
						
						a = null;
					}
					
					file.Close();
			return a;
	
				
		}
		else {
			
			return null;
			
			
		}
	}
	
	/// <summary>
	/// Same pattern, for the hardpoint array in HardpointD.dat.
	/// </summary>
	public ShipController.HardpointState[] FileLoadHardpointState() {
		
		if (System.IO.File.Exists(ShipController.control.savepath + "/HardpointD.dat")) {
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter ();
				
			System.IO.FileStream file = System.IO.File.Open( ShipController.control.savepath + "/HardpointD.dat" , System.IO.FileMode.Open);
					
					
					ShipController.HardpointState[] a = null;
					
					try {
						
						a = (ShipController.HardpointState[])binaryFormatter.Deserialize(file);
					} catch (System.Exception e) {
						
						a = null;
					}
					
					file.Close ();
					return a;

			
			
		}
		else {
			
			return null;
			
			
		}
	}
	
	/// <summary>
	/// Same pattern, for the subsystem array in SubSystemD.dat.
	/// </summary>
	public ShipController.SubSystemState[] FileLoadSubsystemState() {
		
		if (System.IO.File.Exists(ShipController.control.savepath + "/SubSystemD.dat")) {
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter ();
				
			System.IO.FileStream file = System.IO.File.Open( ShipController.control.savepath + "/SubSystemD.dat" , System.IO.FileMode.Open);
					
				ShipController.SubSystemState[] a = null;
					
					try {
						
						a = (ShipController.SubSystemState[])binaryFormatter.Deserialize(file);
					} catch (System.Exception e) {
						
						a = null;
					}
					
					file.Close ();
					return a;
			
			
			
		}
		else {
			
			return null;
			
			
		}
	}
	
	
	
	/// <summary>
	/// Same pattern, for the inventory array in Inv.dat.
	/// </summary>
	public ShipController.InventoryState[] FileLoadInventoryState() {
		
		if (System.IO.File.Exists(ShipController.control.savepath + "/Inv.dat")) {
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter ();
				
			System.IO.FileStream file = System.IO.File.Open( ShipController.control.savepath + "/Inv.dat" , System.IO.FileMode.Open);
					
				ShipController.InventoryState[] a = null;
					
					try {
						
						a = (ShipController.InventoryState[])binaryFormatter.Deserialize(file);
					} catch (System.Exception e) {
						
						a = null;
					}
			
			
					file.Close ();
					return a;
			
			
			
		}
		else {
			
			return null;
			
			
		}
	}
	
	
	
	
	/// <summary>
	/// Replaces the whole inventory dictionary, so any weapon missing from the file is gone
	/// afterwards. An empty array leaves an empty inventory.
	/// </summary>
	public void LoadInventoryState(ShipController.InventoryState[] inventoryState)
	{
		ShipController.control.inventory = new Dictionary<WeaponType, int>();
		for (int i = 0; i < inventoryState.Length; i++)
		{
			// Repeated weapon entries are summed. Two entries for one weapon with quantities 2 and
			// 3 give 5.
			if (ShipController.control.inventory.ContainsKey(inventoryState[i].weapon))
			{
				ShipController.control.inventory[inventoryState[i].weapon] += inventoryState[i].quantity;
			}else{
			
				ShipController.control.inventory.Add (inventoryState[i].weapon, inventoryState[i].quantity);
			
			}
		}
	
	
	}
	
	
	/// <summary>
	/// Each saved entry is matched to its LevelData by tag. Entries whose tag is not found are
	/// skipped, and levels with no saved entry keep their current values.
	/// </summary>
	public void LoadLevelState(ShipController.LevelState[] levelstate) {
		
		for (int i = 0; i < levelstate.Length; i++) {
			
			LevelData level = ShipController.control.FindLevelDataByTag(levelstate[i].tag);
			if (level != null)
			{
				ShipController.LevelState ls = levelstate[i];
				level.leveltag = ls.tag;
				level.easyAsteroids = ls.easyAsteroids;
				level.finishedLevel = ls.finishedLevel;
				level.purchased = ls.purchased;
				level.resourcesCollected = ls.resourcesCollected;
				level.unlocked = ls.unlocked;
				
				
			}
			
			
		}
		
		
		
	}
	
	/// <summary>
	/// A saved entry applies only if its tag resolves to a HardpointData. Its values are then
	/// written to the controller's hardpoint at the same array position.
	/// </summary>
	public void LoadHardpointState(ShipController.HardpointState[] hps) {
		
		for (int i = 0; i < hps.Length; i++)
		{
			
			HardpointData hd = ShipController.control.GetHardpointData(hps[i].hardpointTag);
			
			if (hd != null)
			{
				
				// The target is hardPoints[i], not hd, so the saved array's order has to match the
				// order of hardPoints.
				ShipController.control.hardPoints[i].currentWeaponType = hps[i].currentWeapon;
				
				(ShipController.control.hardPoints[i]).firegroup = hps[i].firegroup;
				
				
				
			}
			
			
		}
		
		
	}
	
	/// <summary>
	/// A saved entry applies only if its location resolves. Like the hardpoints, it writes to
	/// subSystemData at the same index i, so the array orders must match.
	/// </summary>
	public void LoadSubsystemState(ShipController.SubSystemState[] sss) {
		
		
		for (int i = 0; i < sss.Length; i++)
		{
			
			SubSystemData ss = ShipController.control.GetSubSystemData(sss[i].systemlocation);
			
			if (ss != null)
			{
				ShipController.control.subSystemData[i].subSystemType = sss[i].systemtype;
				
				
			}
			
			
		}
		
		
	}
	
	
	
	/// <summary>
	/// Writes the level array to LevelD.dat. The stream is flushed and then closed after
	/// serializing. An exception from Serialize propagates to the caller.
	/// </summary>
	public void SaveLevelState(ShipController.LevelState[] levelstate) {
		
		System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter ();

		System.IO.FileStream file = System.IO.File.Open(ShipController.control.savepath + "/LevelD.dat", System.IO.FileMode.OpenOrCreate);

			
				binaryFormatter.Serialize(file, levelstate);
		
		file.Flush ();
		file.Close ();
		
	}
	
	
	
	/// <summary>
	/// Writes the control state to PStats.dat, the file FileLoadShipControlState reads.
	/// </summary>
	public void SaveShipControlState(ShipController.ControlState controlstate) {
	
		System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter ();
			
			System.IO.FileStream file = System.IO.File.Open(ShipController.control.savepath + "/PStats.dat", System.IO.FileMode.OpenOrCreate);
			
			
				binaryFormatter.Serialize(file, controlstate);
			
		
			file.Flush ();
		file.Close ();
		
		
	}
	
	
	/// <summary>
	/// Writes the hardpoint array to HardpointD.dat.
	/// </summary>
	public void SaveHardpointState(ShipController.HardpointState[] hardpoints) {
		
		System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter ();
				
		System.IO.FileStream file = System.IO.File.Open(ShipController.control.savepath + "/HardpointD.dat" , System.IO.FileMode.OpenOrCreate);
			
			
				binaryFormatter.Serialize(file, hardpoints);
			
		file.Flush ();
		file.Close ();

	
			
	}
	
	/// <summary>
	/// Writes the subsystem array to SubSystemD.dat.
	/// </summary>
	public void SaveSubsystemState(ShipController.SubSystemState[] subsystemState) {
		
		System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter ();
				
		System.IO.FileStream file = System.IO.File.Open(ShipController.control.savepath + "/SubSystemD.dat" , System.IO.FileMode.OpenOrCreate);
			
				binaryFormatter.Serialize(file, subsystemState);
		
		file.Flush ();
		file.Close ();
	
			
	}
	
	/// <summary>
	/// Writes the inventory array to Inv.dat.
	/// </summary>
	public void SaveInventoryState(ShipController.InventoryState[] inventoryState) {
		
		System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter ();
				
		System.IO.FileStream file = System.IO.File.Open(ShipController.control.savepath + "/Inv.dat" , System.IO.FileMode.OpenOrCreate);
			
				binaryFormatter.Serialize(file, inventoryState);
		
		file.Flush ();
		file.Close ();
	
			

		
	}
	
	
	/// <summary>
	/// Writes the same five files that Load reads. Each snapshot is taken from ShipController just
	/// before its file is written.
	/// </summary>
	public void Save()
	{
		ShipController.ControlState cs = ShipController.control.ShipState();
		SaveShipControlState(cs);
		
	
		ShipController.LevelState[] ls = ShipController.control.CurrentLevelState();
		SaveLevelState(ls);
		
		ShipController.HardpointState[] hp = ShipController.control.CurrentHardpointState();
		SaveHardpointState(hp);
		
		ShipController.SubSystemState[] sss = ShipController.control.CurrentSubSystemState();
		SaveSubsystemState(sss);
		
		ShipController.InventoryState[] inv = ShipController.control.CurrentInventoryState();
		SaveInventoryState(inv);
		
	}
}
