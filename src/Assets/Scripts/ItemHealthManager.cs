/*
 * Tracks the health of a destructible level item and drives everything that follows from it:
 * damage visuals, story flags, summoned enemies and a staged death. Start resolves flag tags and
 * effect IDs once. After that, Update runs each frame: it rebuilds health from turrets or building
 * sections when those are used, then compares it with the previous frame's value to update
 * sliders, the material overlay, flag setters and damage effects. It also runs the assistance and
 * dock spawners and watches for death, which comes in two stages: initiateDeath fires once at zero
 * health and starts deathSequence, whose countdown of deathLength later lets Update run the final
 * death block once. The constant-effect and distance-deactivation coroutines share the
 * distanceCache field, and SetMultipliers rescales health and speed and passes the same
 * multipliers to turrets, sections and linked managers.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Pathfinding;

public class ItemHealthManager : MonoBehaviour 
{
	[Header ("Item movement bits")]
	public AIPathAgent linkedAPA;
	/// <summary>
	/// Base agent speed, captured from the agent on the first SetMultipliers call while it is still
	/// zero, so later multipliers scale this stored value instead of compounding on an already
	/// scaled speed.
	/// </summary>
	public float initialSpeed;
	public float initialTurningSpeed;

	[Header ("Optimization")]
	public bool disableObjectsOnDistanceCheck;
	public float optimizationDistance = 25;
	/// <summary>
	/// Squared form of optimizationDistance, filled in Start, so Optimize can compare against
	/// sqrMagnitude without a square root. Example: 25 gives 625.
	/// </summary>
	float sqrOptimizationDistance;
	public GameObject[] optimizeObjects;

	// spawning settings
	[Header ("Spawn item")]
	public bool isSpawning = false;
	
	public string enableSpawnOnFlagSet;
	/// <summary>
	/// Resolved in Start from enableSpawnOnFlagSet; while it stays null the dock spawner never
	/// switches itself on.
	/// </summary>
	StoryFlag spawnEnableFlag;
	
	public Transform spawnLocation;
	public bool useSpawnLocationAsParent;
	
	public EnemyTypes spawnType;
	public bool spawnIsBossWave = true;
	
	public float firstSpawnWaitTime; // time before the first spawn
	public float minimumSpawnTime; // between spawns
	public float maximumSpawnTime; // between spawns
	/// <summary>
	/// spawnTimer counts up in Update on every frame; a regular dock spawn fires once it exceeds
	/// currentSpawnTime, which starts at zero and is re-rolled between the minimum and maximum
	/// after each spawn.
	/// </summary>
	float spawnTimer = 0;
	float currentSpawnTime;
	
	public ParticleSystem spawningParticle;
	public AudioSource spawningSound;
	
	/// <summary>
	/// spawnDelay is the wait between the spawn sound and the enemy appearing; spawnParticleDelay
	/// is the wait from the sound to the particle burst.
	/// </summary>
	public float spawnDelay;
	public float spawnParticleDelay;
	
	// on enable and on disable settings;
	[Header ("On enable settings")]
	public MonoBehaviour[] enableOnEnable;
	public GameObject[] enableGOOnEnable;
	public GameObject[] deactivateOnEnable;

	// healthbar settings
	[Header ("Health Settings")]
	public EnemyHealthBar healthBar;
	public bool requireFlagBeforeDamage;
	public string requiredFlagString; // if set, the flag that allows damage to the object
	protected StoryFlag requiredFlag;

	// health settings
	public float health; // master health of item
	/// <summary>
	/// When filled, the sum of these sections' positive health replaces the master health every
	/// frame, unless turrets are used as health instead.
	/// </summary>
	public BuildingSection[] healthSections;
	public BuildingSection[] shieldSections;
	public bool mustDestroyShieldSectionsFirst = false; //optional extra where all shield sections need to be destroyed
	private bool shieldsDestroyed = false;
	
	public bool healWhenFlagSet; // does this item heal when a flag is set
	public string healFlagString;
	protected StoryFlag healFlag;
	/// <summary>
	/// Healing per second shared across parts: with four sections and a rate of 10, each damaged
	/// section gains 2.5 per second.
	/// </summary>
	public float healRatePerSec = 10f;
					
	[Header ("Turret settings")]
	public bool useTurretsAsHealth;
	public FixedEnemyTurret[] fixedTurrets;
	public bool populateFixedTurretsOnStart = false;
	public bool populateHatchesOnStart = false;
	public GameObject[] hatchways;
	/// <summary>
	/// Filled only when populateHatchesOnStart is set; hatchways is then rebuilt with a null slot
	/// for each popup that has no hatch.
	/// </summary>
	private PopupBuilding[] hatchwayPopups;
	public string hatchwayDeathEffectString;
	EffectsItem hatchwayDeathEffect;
					
	// damage effects settings
	[Header ("Damage Effects Settings")]
	public GameObject itemModel;
	public string damageMaterialVarString = "_OverlayStrength";
	public DamageEffect[] damageEffects;
	protected Material damageMaterial;
	public bool manageEmitBrightness = true; // whether to manage the brightness of the emit layer;
	public float dipBrightnessDamageLimit = 200; // the amount of damage required to cause a dip in the emit layer brightness
	
	// built in assist items settings
	[Header ("Assistance settings")]
	public float minimumSpawnDistance = 10;
	public float maximumSpawnDistance = 15;

	public float threatenedRange = 20; // how close the player should be before threats are spawned;
	/// <summary>
	/// Seconds the player must stay within threatenedRange for the threat level to climb from 0 to
	/// 1; it drains back at the same rate once the player leaves.
	/// </summary>
	public float timeToMaxThreat = 20;

	public AssistanceItem[] assistanceItems;

	// constant effects settings
	[Header ("Constant Effects Settings")]
	public float emitDistanceFromPlayer;
	public ConstantEffect[] constantEffects;
	
	// release health flag setting
	[Header ("Flag/Trigger Settings")]
	public FlagToSet[] flagSetters;
	public ActivatorList[] activatorList;

	[Header ("Manage laser fence settings")]
	public bool ManageFences = false; // laser fences are managed when the item dies.
	public ElectricWall[] WallSections;
	
	[Header ("Manage other IHMs")]
	public ItemHealthManager[] otherIHMs; // when this IHM dies, so do these ones; ** USE FOR LINKED IHMs **
	
	[Header ("Resource Drop Settings")]
	public bool DropResourcesOnDeath = false;
	public int ResourceCount =0;
	public float outerResourceDistance = 1.0f;
	public float innerResourceDistance = 0.5f;

	
	// additional gameplay settings
	[Header ("Comms & Resource Building Settings")]
	public bool IsCommsBuilding = false; // COMMUNICATION BUILDING SETTINGS	
	public bool IsResourceBuilding = false; // RESOURCE BUILDING SETTINGS	
	public BuildingEnemyWarpGate[] LinkedWarpgates;
	public float AdditionalWarpTimeOnDeath = 0;
	public float AdditionalWaveTimeOnDeath = 0;
	public Asteroid LinkedAsteroid;
	
	// health slider settings
	[Header ("Health Slider Settings")]
	public bool useHealthSlider = false;
	public bool releaseSliderOnDisable = false;
	public string healthSliderTitle = "Health";
	public string enableSliderOnFlagString; // if set, slider enables when flag is set
	protected StoryFlag enableSliderOnFlag;
	protected ObjectiveSlider healthSlider;

	// final death sequence settings
	[Header ("Death Sequence Settings")]
	public bool deleteSelfAfterDeath;
	public string despawnEffectTag;
	EffectsItem despawnEffect;
	
	public bool allowedToDie = true;
	
	public bool testDeath = false; // if testDeath selected, trigger DieDieDie();
	
	public GameObject[] enableOnDeathStart;
	public GameObject[] disableOnDeathStart;
	
	public GameObject[] enableOnDeathEnd; // use this to turn an item off and on after death (i.e. active pieces)
	public GameObject[] disableOnDeathEnd;
	
	public bool useModelRotationInDeathEffects; // use itemModel's rotation as a guide to rotate 
	
	public string[] deathEffects;
	private List<EffectsItem> deathEffectsList;
	[RangeAttribute(0f, 10f)]
	public float deathLength;
	[MinMaxSlider(0, 1)]
	public Vector2 timeBetweenEffectRange = new Vector2 (0.1f, 0.2f);
	
	public bool waitForFlagBeforeDeath = false; // if selected, the trigger flag is required before the final death sequence begins
	public string initiateFinalDeathFlagString; // flag that starts the final death sequence, not a simulated death
	protected StoryFlag initiateFinalDeathFlag;
	
	public Vector3 bounds; // area for randomisation of final death effects
	public string enableFlagOnDeathString; // if set, flag is set when object is destroyed;
	protected StoryFlag enableFlagOnDeath;
	
	public string enableFlagOnDeathStartString; // if set, flag is triggered when object is flagged as ded;
	protected StoryFlag enableFlagOnDeathStart;
	
	public string finalDeathEffectString;
	EffectsItem finalDeathEffect;
	public Transform finalDeathEffectLocation;

	// explosion forces, if necessary
	public float pushPlayerForce;	// after death, how strongly is the player pushed away
	public float torquePlayerForce;	// after death, how much torque is placed on the ship (chaotic)
	protected float playerDragCache;
	protected float playerAngularDragCache;
	protected RigidbodyConstraints playerConstraints;

	public GameObject projectileOnDeath; 
	public int projectileOnDeathCount = 0;
	public Transform[] projectileOnDeathLocations;

	[Header ("Fracture Script Settings")]
	public bool useFractureScript = false;	// whether to use the fracture script or not
	public Transform initialExplosionLocation;
	public Transform finalExplosionLocation;
	public FracturedObject exploder;
	public GameObject exploderChunkHolder;
	/// <summary>
	/// Full-strength health after multipliers, set by CalculateHealth and used as the denominator
	/// of every health percentage.
	/// </summary>
	protected float startHealth = 0;
	/// <summary>
	/// Health seen at the end of the previous Update; a difference from it marks a frame where
	/// health changed and gives that frame's damage.
	/// </summary>
	protected float currentHealthCache = 0;
	public float initialExplodeRadius = 20; // how far does debris travel after it explodes
	public float explosionForceInitial = 800; // push force first time
	public float explosionForceFinal = 800; // push force second time
	public float torqueForceInitial = 100; // torque first time
	public float torqueForceFinal = 1000; // torque second time
	// testing purposes
	protected float healthTemp;
	protected float waveTime;

	// internal bits
	[HideInInspector]
	public bool dead;
	[HideInInspector]
	public bool finalDeathSequence = false;
	[HideInInspector]
	public bool hasEmitLayer = false;
	/// <summary>
	/// Value written to the material's _Brightness property: it drops by 0.3 on a heavy hit and
	/// climbs back by 0.05 per frame while below 1.
	/// </summary>
	protected float emitBrightness = 1;
	
	/// <summary>
	/// Shared by EffectEmit and Optimize; when the ship transform is missing, both reuse the last
	/// offset stored here.
	/// </summary>
	protected Vector3 distanceCache;
	protected float magnitudeCache;

	protected float healthPercent = 1;
	/// <summary>
	/// Threat level from 0 to 1 that scales how many assistance enemies each wave summons.
	/// </summary>
	protected float itemThreatLevel;
	protected float currentThreatTime;
	protected float underThreatTime;

	protected float sqrDistanceFromPlayer;
	
	protected float damageTaken;
	protected float shieldCache;
	
	// optimisation
	protected BaseEnemy spawnee;

// multi bits
	public float damageMultiplier = 1;
	public float healthMultiplier = 1;
	public float speedMultiplier = 1;

	// basic explode on death
	[Header ("Basic explode on death")] public bool doDamageOnDeath = false;
	public bool pushEnemiesOnDeath = false;
	public float playerPushForce;
	public float enemyPushForce;
	public LayerMask affectedPushLayers;// which layers does this affect
	public float pushDistance;
	public float pushDamage;// how much ship damage occurs
	
	// debug box
	[Header ("Multipliers")] public bool debugSetMultis = false;
	
	/// <summary>
	/// Zeroes every section, every turret and the master health; on its next pass Update rebuilds
	/// health from the zeroed parts and starts the normal death. Clearing testDeath first stops
	/// Update from calling this again next frame.
	/// </summary>
	public void DieDieDie()
	{ // force-doom for game debugging
		testDeath = false; // switch off so it can be used again;

		for (int i = 0; i < healthSections.Length; i++)
		{
			healthSections[i].health = 0;
		}
		for (int i = 0; i < fixedTurrets.Length; i++)
		{
			fixedTurrets[i].health = 0;
		}
		
		health = 0;
	}
	
	/// <summary>
	/// Flag tags and effect IDs are resolved here once; an empty tag skips the lookup and leaves
	/// the reference null, which later checks treat as not configured.
	/// </summary>
	void Start() 
	{
		// setup spawn delay
		if(enableSpawnOnFlagSet != string.Empty)
		{
			spawnEnableFlag = StoryController.controller.findFlagByTag(enableSpawnOnFlagSet);
		}		
		
		// populate turrets
		if(populateFixedTurretsOnStart)
		{
			// Collects every turret under the root object, inactive ones included, replacing the
			// inspector list; this must come before CalculateHealth below, which sums turret
			// health.
			fixedTurrets = transform.root.GetComponentsInChildren<FixedEnemyTurret>(true);
		}
		if(populateHatchesOnStart)
		{
			// Each popup found gets a slot, so hatchways lines up index for index with
			// hatchwayPopups.
			hatchwayPopups = transform.root.GetComponentsInChildren<PopupBuilding>(true);
			hatchways = new GameObject[hatchwayPopups.Length];
			for(int i = 0; i < hatchwayPopups.Length;i++)
			{
				if(hatchwayPopups[i].hatch != null)
				{
					hatchways[i] = hatchwayPopups[i].hatch;
				}
			}
		}
		
		// calculate health from individual parts if required
		CalculateHealth();
		
		// health slider
		if(enableSliderOnFlagString != string.Empty)
		{
			enableSliderOnFlag = StoryController.controller.findFlagByTag(enableSliderOnFlagString);
		}

		// The slider is requested only after health is known, so its first percentage is correct;
		// if the enabling flag is not yet set, Update keeps retrying.
		if(useHealthSlider)
		{
			if(enableSliderOnFlag == null || (enableSliderOnFlag != null && enableSliderOnFlag.set))
			{
				EnableHealthSlider();
			}
		}
		
		// flags
		for(int i = 0; i < flagSetters.Length; i++)
		{
			if(flagSetters[i].flagString != string.Empty)
			{
				flagSetters[i].flag = StoryController.controller.findFlagByTag(flagSetters[i].flagString);
			}
		}
		
		for(int i = 0; i < activatorList.Length; i++)
		{
			if(activatorList[i].activateOnFlagString != string.Empty)
			{
				activatorList[i].activateOnFlag = StoryController.controller.findFlagByTag(activatorList[i].activateOnFlagString);
			}
			if(activatorList[i].deactivateOnFlagString != string.Empty)
			{
				activatorList[i].deactivateOnFlag = StoryController.controller.findFlagByTag(activatorList[i].deactivateOnFlagString);
			}
		}
		
		// damage restrictor flag
		if(requiredFlagString != string.Empty)
		{
			requiredFlag = StoryController.controller.findFlagByTag(requiredFlagString);
		}

		// enable or disable after death flag
		if(enableFlagOnDeathString != string.Empty)
		{
			enableFlagOnDeath = StoryController.controller.findFlagByTag(enableFlagOnDeathString);
		}

		if(enableFlagOnDeathStartString != string.Empty)
		{
			enableFlagOnDeathStart = StoryController.controller.findFlagByTag(enableFlagOnDeathStartString);
		}
		
		if(initiateFinalDeathFlagString != string.Empty)
		{
			initiateFinalDeathFlag = StoryController.controller.findFlagByTag(initiateFinalDeathFlagString);
		}
		
		// heal flag
		if(healFlagString != string.Empty)
		{
			healFlag = StoryController.controller.findFlagByTag(healFlagString);
		}
		
		// damage effects
		if(itemModel)
		{
			// The overlay starts at zero, meaning undamaged; a _Brightness property on the shader
			// turns on the emit-layer handling in Update.
			damageMaterial = itemModel.GetComponent<MeshRenderer>().material;
			damageMaterial.SetFloat(damageMaterialVarString, 0);
			if(damageMaterial.HasProperty("_Brightness"))
			{
				hasEmitLayer = true;
			}
		}
		// get particle effects
		
		if(despawnEffectTag != string.Empty && EffectsController.effectscontroller.GetParticleByID(despawnEffectTag) != null)
		{
			// Each effect is kept only when EffectsController returns an item for its ID, so the
			// field stays null for unknown IDs and its emit calls are skipped.
			despawnEffect = EffectsController.effectscontroller.GetParticleByID(despawnEffectTag);
		}
		if(hatchwayDeathEffectString != string.Empty && EffectsController.effectscontroller.GetParticleByID(hatchwayDeathEffectString) != null)
		{
			hatchwayDeathEffect = EffectsController.effectscontroller.GetParticleByID(hatchwayDeathEffectString);
		}
		if(finalDeathEffectString != string.Empty && EffectsController.effectscontroller.GetParticleByID(finalDeathEffectString) != null)
		{
			finalDeathEffect = EffectsController.effectscontroller.GetParticleByID(finalDeathEffectString);
		}

		// Unknown death effect IDs are dropped, so this list can be shorter than deathEffects.
		deathEffectsList = new List<EffectsItem>();
		for(int i = 0; i < deathEffects.Length; i++)
		{
			if(EffectsController.effectscontroller.GetParticleByID(deathEffects[i]) != null)
			{
				deathEffectsList.Add(EffectsController.effectscontroller.GetParticleByID(deathEffects[i]));
			}
		}
		
		// constant effects
		if(constantEffects.Length > 0)
		{
			// Squared radius within which constant effects emit; each effect with a known ID gets
			// its own EffectEmit coroutine, which receives a copy of the struct.
			sqrDistanceFromPlayer = Mathf.Pow(emitDistanceFromPlayer, 2);
			for(int i = 0; i < constantEffects.Length; i++)
			{
				if(EffectsController.effectscontroller.GetParticleByID(constantEffects[i].effectItemString)!=null)
				{
					constantEffects[i].effectitem = EffectsController.effectscontroller.GetParticleByID(constantEffects[i].effectItemString);
					StartCoroutine(EffectEmit(constantEffects[i]));
				}
			}
		}
		
		// optimisation check
		if(disableObjectsOnDistanceCheck)
		{
			// Squared once here, then Optimize runs until the item is dead.
			sqrOptimizationDistance = Mathf.Pow(optimizationDistance,2);
			StartCoroutine(Optimize());
		}
	
		if(projectileOnDeath != null)
		{
			// Preloads projectileOnDeathCount pooled copies so the death bursts can draw them from
			// the pool.
			UbhSingletonMonoBehavior <PoolManager>.instance.AddPreloadObject (projectileOnDeath, projectileOnDeathCount);
		}
	}
	
	/// <summary>
	/// Turrets take priority over sections as the health source. Example: turrets with start health
	/// 100 and 50 and a healthMultiplier of 1.5 give startHealth 225, which also becomes the
	/// current health. Parts with zero or negative start health add nothing, and if the total is
	/// still zero the inspector health is scaled by the multiplier instead.
	/// </summary>
	public void CalculateHealth()
	{
		// calculate health from sections if required;
		
		if(useTurretsAsHealth && fixedTurrets.Length > 0) // explicitly set if using turrets as health
		{
			startHealth = 0;
			for(int i = 0; i < fixedTurrets.Length; i++)
			{
				if(fixedTurrets[i].startHealth > 0)
				{
					startHealth += fixedTurrets[i].startHealth * healthMultiplier;
				}
			}
			if(startHealth != 0)
			{
				health = startHealth;
				currentHealthCache = startHealth;
			}
		}
		else if(healthSections.Length > 0) // explicitly set if using sections
		{ 
			startHealth = 0;
			for(int i = 0; i < healthSections.Length; i++)
			{
				if(healthSections[i].startHealth > 0)
				{
					startHealth += healthSections[i].startHealth * healthMultiplier;
				}
			}
			
			if(startHealth != 0)
			{
				health = startHealth;
				currentHealthCache = startHealth;
			}
		}
		
		if(startHealth == 0) // if start health is still 0, set to defined health
		{
			health *= healthMultiplier;
			startHealth = health;
			currentHealthCache = health;
		}
		
		Debug.Log("Item startHealth: " + startHealth);
	}
	
	/// <summary>
	/// Sets the multipliers.
	/// </summary>
	/// <param name="damageMulti">Damage multi.</param>
	/// <param name="healthMulti">Health multi.</param>
	/// <param name="speedMulti">Speed multi.</param>
	public void SetMultipliers(float damageMulti, float healthMulti, float speedMulti)
	{
		// Stores the multipliers, passes them on to every turret, section and linked manager, then
		// recomputes health with the new healthMultiplier.
		damageMultiplier = damageMulti;
		healthMultiplier = healthMulti;
		speedMultiplier = speedMulti;
		
		for(int i = 0; i < fixedTurrets.Length; i++)
		{
			if(fixedTurrets[i] != null)
			{
				fixedTurrets[i].SetMultipliers(damageMultiplier, healthMultiplier, speedMultiplier);
			}
		}
		for(int i = 0; i < healthSections.Length; i++)
		{
			healthSections[i].SetMultipliers(damageMultiplier, healthMultiplier, speedMultiplier);
		}
		
		for(int i = 0; i < otherIHMs.Length; i++)
		{
			otherIHMs[i].SetMultipliers(damageMultiplier, healthMultiplier, speedMultiplier);
		}
		
		CalculateHealth();
		
		if(linkedAPA != null)
		{
			// Base speeds are read from the agent only while still zero, so repeated calls scale
			// from the same base. Example: speed 10 with multiplier 1.5 gives 15, and a later call
			// with 2 gives 20, not 30.
			if(initialSpeed == 0)
			{
				initialSpeed = linkedAPA.speed;
			}
			if(initialTurningSpeed == 0)
			{
				initialTurningSpeed = linkedAPA.turningSpeed;
			}
			
			linkedAPA.speed = initialSpeed * speedMultiplier;
			linkedAPA.turningSpeed = initialTurningSpeed * speedMultiplier;
		}
	}
	
	public void SetPlayerTarget()
	{
		if(linkedAPA != null)
		{
			// Points the linked path agent at the player's ship transform.
			linkedAPA.target = SetStaticShipObject.shipTransformCache;
		}
	}
	
	private void EnableHealthSlider() 
	{
		// Takes a slider from the shared GUI pool; it is titled and given the current percentage
		// only when a title is set, and Update keeps calling this while the field is null.
		healthSlider = GuiController.report.GetFreeObjectiveSlider();
		if(healthSlider && healthSliderTitle != string.Empty)
		{
			healthSlider.SetObjectiveName(healthSliderTitle);
			healthSlider.ReportPercentage(health/startHealth);
		}
	}
	
	
	void OnEnable()
	{
		// Runs each time the object becomes active: it switches the listed components and objects
		// on or off, then re-arms every assistance wave. Any wave whose flag, looked up by level
		// code and tag, is already set is disarmed again.
		for(int i = 0; i < enableOnEnable.Length; i++)
		{
			enableOnEnable[i].enabled = true;
		}
		for(int i = 0; i < deactivateOnEnable.Length; i++)
		{
			deactivateOnEnable[i].SetActive(false);
		}
		for(int i = 0; i < enableGOOnEnable.Length; i++)
		{
			enableGOOnEnable[i].SetActive(true);
		}
		
		for(int i = 0; i < assistanceItems.Length; i++)
		{
			// Writing through the array index changes the stored struct; changing a copy held in a
			// local variable would not.
			assistanceItems[i].waveEnabled = true;
			if(assistanceItems[i].disableWaveWhenFlagSet && assistanceItems[i].flagTag != string.Empty)
			{
				StoryFlag tempFlag = StoryController.controller.findFlagByTag(assistanceItems[i].levelCode, assistanceItems[i].flagTag);
				if(tempFlag != null && tempFlag.set)
				{
					assistanceItems[i].waveEnabled = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Loops only while this item is alive and a LinkedAsteroid is assigned and not dead; without a
	/// linked asteroid the loop ends at once. Each pass emits one burst when the squared distance
	/// to the ship is inside the squared emit radius, then waits a random time from the effect's
	/// range.
	/// </summary>
	private IEnumerator EffectEmit(ConstantEffect effect) 
	{
		while(!dead && ConnectedRoidStillAlive())
		{
			if(SetStaticShipObject.shipTransformCache != null)
			{
				distanceCache = SetStaticShipObject.shipTransformCache.position - transform.position;
			}
			magnitudeCache = distanceCache.sqrMagnitude;
			if(magnitudeCache < sqrDistanceFromPlayer) 
			{
				effect.effectitem.Emit(effect.effectEmitLocation.position, effect.effectEmitLocation.forward, 1, true);
			}
			yield return new WaitForSeconds(Random.Range(effect.timeBetweenEffectRange.x, effect.timeBetweenEffectRange.y)); 
		}
		
		yield return null;
	}
	
	/// <summary>
	/// Every half second, activates the listed objects when the ship is within optimizationDistance
	/// and deactivates them otherwise, touching only objects whose state differs; once the item is
	/// dead it stops, leaving them as they were.
	/// </summary>
	private IEnumerator Optimize() 
	{
		while(!dead) 
		{
			if(SetStaticShipObject.shipTransformCache != null)
			{
				distanceCache = SetStaticShipObject.shipTransformCache.position - transform.position;
			}
			magnitudeCache = distanceCache.sqrMagnitude;

			if(magnitudeCache < sqrOptimizationDistance) 
			{
				for(int i = 0; i < optimizeObjects.Length; i++) 
				{
					if(!optimizeObjects[i].activeInHierarchy)
					{
						optimizeObjects[i].SetActive(true);
					}
				}
			}
			else 
			{
				for(int i = 0; i < optimizeObjects.Length; i++) 
				{
					if(optimizeObjects[i].activeInHierarchy)
					{
						optimizeObjects[i].SetActive(false);
					}
				}
			}
			yield return new WaitForSeconds(0.5f);
		}
		
		yield return null;
	}
	
	/// <summary>
	/// True only when a linked asteroid exists and is not marked dead.
	/// </summary>
	private bool ConnectedRoidStillAlive()
	{
		if(LinkedAsteroid != null && !LinkedAsteroid.isdead)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Order matters here: health is rebuilt from parts before the change check, and
	/// currentHealthCache is refreshed last so the next frame measures a single frame's change.
	/// </summary>
	void Update() 
	{
		//test final death point;
		if(testDeath) 
		{
			DieDieDie();
		}
		
		if(debugSetMultis)
		{
			// One-shot inspector switch that reapplies the current multipliers.
			debugSetMultis = false;
			SetMultipliers(damageMultiplier, healthMultiplier, speedMultiplier);
		}
		
		// once all shields are gone, enable the colliders of the health sections and turrets;
		if(mustDestroyShieldSectionsFirst && !shieldsDestroyed)
		{
			// Shields count as gone once their summed health reaches zero; the colliders of
			// sections and turrets are then enabled a single time.
			shieldCache = 0;
			for(int i = 0; i < shieldSections.Length;i++)
			{
				shieldCache += shieldSections[i].health;
			}
			if(shieldCache<= 0)
			{
				for(int i = 0; i < healthSections.Length;i++)
				{
					healthSections[i].EnableCollider();
				}
				shieldsDestroyed = true;
				
				for(int i = 0; i < fixedTurrets.Length;i++)
				{
					fixedTurrets[i].EnableCollider();
				}
			}
		}
		
		// heal if required by flag
		if(healWhenFlagSet && health < startHealth && healFlag != null && healFlag.set)
		{
			// Each part heals only while alive and below its own scaled start health, by an equal
			// share of healRatePerSec; the master health is rebuilt from the parts just below.
			if(useTurretsAsHealth && fixedTurrets.Length > 0)
			{
				for(int i = 0; i < fixedTurrets.Length; i++)
				{
					if(!fixedTurrets[i].IsDead() && fixedTurrets[i].health < fixedTurrets[i].startHealth * healthMultiplier)
					{
						fixedTurrets[i].health += healRatePerSec / fixedTurrets.Length * Time.deltaTime;
					}
				}
			}
			else if(healthSections.Length > 0)
			{ 
				for(int i = 0; i < healthSections.Length; i++)
				{
					if(healthSections[i].health < healthSections[i].startHealth * healthMultiplier)
					{
						healthSections[i].health += healRatePerSec / healthSections.Length * Time.deltaTime;
					}
				}			
			}
			else
			{
				// With no parts, the master health itself grows until the outer check against
				// startHealth stops it.
				health += healRatePerSec * Time.deltaTime;
			}
		}
		
		// monitor turrets for health	
		if(useTurretsAsHealth && fixedTurrets.Length > 0)
		{
			// When turrets or sections are in use, health is rebuilt here every frame, so
			// subtracting from it through takeDamage only lasts when neither is used. Missing or
			// dead parts add nothing.
			health = 0;
			for(int i = 0; i < fixedTurrets.Length; i++)
			{
				if(fixedTurrets[i] != null && fixedTurrets[i].health > 0)
				{
					health += fixedTurrets[i].health;
				}
			}
		}
		// monitor sections for health	
		else if(healthSections.Length > 0)
		{
			health = 0;
			for(int i = 0; i < healthSections.Length; i++)
			{
				if(healthSections[i].health > 0)
				{
					health += healthSections[i].health;
				}
			}
		}
		
		// check activator list
		for(int i = 0; i < activatorList.Length; i++)
		{
			// An item is switched off when its deactivate flag is set and on when its activate
			// flag is set, each only when its current state differs.
			if(activatorList[i].item.activeSelf && activatorList[i].deactivateOnFlag != null && activatorList[i].deactivateOnFlag.set)
			{
				activatorList[i].item.SetActive(false);
			}
			else if(!activatorList[i].item.activeSelf && activatorList[i].activateOnFlag != null && activatorList[i].activateOnFlag.set)
			{
				activatorList[i].item.SetActive(true);
			}
		}
		
		// health slider
		if(useHealthSlider && healthSlider == null)
		{
			if(enableSliderOnFlag == null || (enableSliderOnFlag != null && enableSliderOnFlag.set))
			{
				EnableHealthSlider();
			}
		}

		// manage emit brightness;
		if(hasEmitLayer && manageEmitBrightness)
		{
			// Recovers brightness by 0.05 per frame after a dip, so a 0.3 dip takes six frames to
			// undo.
			if(emitBrightness < 1)
			{
				emitBrightness += 0.05f;
				damageMaterial.SetFloat("_Brightness", emitBrightness);
			}
		}

		if(health != currentHealthCache) 
		{
			// Worked example: startHealth 1000 and a drop from 1000 to 700 in one frame give
			// healthPercent 0.7, damageTaken 300 and an overlay strength of 0.3; with the default
			// limit of 200, the emit brightness also dips by 0.3.
			healthPercent = (health/startHealth);
			damageTaken = currentHealthCache - health;
			
			// slider update
			if(useHealthSlider && healthSlider != null)
			{
				healthSlider.ReportPercentage(healthPercent);
			}
			
			if(healthBar != null)
			{
				healthBar.UpdateSlider(healthPercent);
			}
			
			// material update
			if(damageMaterial)
			{
				damageMaterial.SetFloat(damageMaterialVarString, 1-healthPercent);
				
				// emit layer brightness update if damage required is reached;
				if(hasEmitLayer && manageEmitBrightness)
				{
					if(emitBrightness > 0 && damageTaken > dipBrightnessDamageLimit)
					{
						emitBrightness -= 0.3f;
						damageMaterial.SetFloat("_Brightness", emitBrightness);
					}
				}
			}
			
			// flag update
			for(int i = 0; i < flagSetters.Length; i++) 
			{
				// Thresholds are in percent: a setter at 75 fires once health is at or below 75%,
				// and a flag set here is never cleared here.
				if(flagSetters[i].flag != null && !flagSetters[i].flag.set && flagSetters[i].setAtHealthPercent >= healthPercent * 100) 
				{
					flagSetters[i].flag.set = true;
				}
			}

			// effects
			for(int i = 0; i < damageEffects.Length; i++) 
			{
				// activate if percent reached
				
				if(!damageEffects[i].effect.activeSelf && damageEffects[i].activateAtHealthPercent >= healthPercent * 100) 
				{
					// An effect turns on when health falls to or below its threshold and off again
					// if healing lifts health above it, so effects follow health in both
					// directions.
					ActivateEffect(damageEffects[i]);
				}
				else if(damageEffects[i].effect.activeSelf && damageEffects[i].activateAtHealthPercent < healthPercent * 100) 
				{
					DeactivateEffect(damageEffects[i]);
				}
			}
		}
		
		// assistance item update timers
		if(assistanceItems.Length > 0 && Vector3.Distance(SetStaticShipObject.shipTransformCache.position, transform.position) < threatenedRange && !dead)
		{
			// The threat level ramps with time spent in range: with timeToMaxThreat 20, ten
			// seconds in range give 0.5.
			if(currentThreatTime < timeToMaxThreat)
			{
				currentThreatTime += Time.deltaTime;
			}
			itemThreatLevel = Mathf.Clamp(currentThreatTime/timeToMaxThreat, 0, 1); // 0-1 value

			for(int i = 0; i < assistanceItems.Length; i++) 
			{
				waveTime = 0;
				// Each wave counts up only while health is below its percentage and it is enabled;
				// when its timer passes spawnTime, it summons quantity scaled by threat,
				// truncated. Example: quantity 5 at threat 0.5 gives 2 enemies, spaced
				// timeBetweenSpawn apart, each at a point from randomPointInsideCircleMinDistance
				// with the maximum and minimum spawn distances.
				if(assistanceItems[i].percentageHealth > healthPercent * 100 && assistanceItems[i].waveEnabled) 
				{
					assistanceItems[i].timer += Time.deltaTime;
					if(assistanceItems[i].timer > assistanceItems[i].spawnTime) 
					{
						int numTimes = (int) (assistanceItems[i].quantity * itemThreatLevel);
						for(int j = 0; j < numTimes; j++)
						{
							spawnee = ThreatSpawn.spawncontrol.RequestEnemy(assistanceItems[i].enemyType, assistanceItems[i].bossWave);
							if(spawnee != null)
							{
								spawnee.isSpawning = true;
								StartCoroutine(SpawnEnemy(waveTime, transform.position + StarMaths.randomPointInsideCircleMinDistance(maximumSpawnDistance, minimumSpawnDistance), spawnee));
							}
							waveTime += assistanceItems[i].timeBetweenSpawn;
						}
						assistanceItems[i].timer = 0;
					}
				}
			}
		}
		else
		{
			// Out of range, or once dead, the threat time drains and is clamped at zero.
			if(currentThreatTime > 0)
			{
				currentThreatTime -= Time.deltaTime;
			}
			if(currentThreatTime < 0)
			{
				currentThreatTime = 0;
			}
		}
		
		// check spawning is enabled, trigger isSpawning flag					
		if(spawnEnableFlag != null && !isSpawning && !dead && spawnEnableFlag.set)
		{
			// Switches the dock spawner on the first time the flag is seen set; the first enemy
			// waits firstSpawnWaitTime before its sound, particles and arrival.
			isSpawning = true;

			// kill the first spawn timer 
			// get spawn timer
			spawnee = ThreatSpawn.spawncontrol.RequestEnemy(spawnType, spawnIsBossWave);
			if(spawnee != null)
			{
				spawnee.isSpawning = true;
				
				// Pulling the running timer back by minimumSpawnTime delays the next regular dock
				// spawn below by that many seconds.
				spawnTimer -= minimumSpawnTime;
				
				Invoke("PlaySpawnParticle", spawnParticleDelay + firstSpawnWaitTime);

				StartCoroutine(SpawnEnemyInDock(spawnDelay, spawnLocation.position, spawnee, spawnLocation.forward, firstSpawnWaitTime));
				
			}
		}
				
		// spawn randomly between min and max while isSpawning && ! dead;
		spawnTimer += Time.deltaTime;
		// Regular dock spawns: once the timer passes the current interval, an enemy is requested,
		// the timer resets and the next interval is rolled between the minimum and maximum.
		if(spawnTimer > currentSpawnTime && isSpawning && !dead)
		{
			spawnee = ThreatSpawn.spawncontrol.RequestEnemy(spawnType, spawnIsBossWave);
			if(spawnee != null)
			{
				spawnee.isSpawning = true;
				StartCoroutine(SpawnEnemyInDock(spawnDelay, spawnLocation.position, spawnee, spawnLocation.forward, 0));
			}
			
			spawnTimer = 0;
			currentSpawnTime = Random.Range(minimumSpawnTime, maximumSpawnTime);
		}
		
		// deaths
		if(health <= 0 && !dead && allowedToDie) 
		{
			// dead is set before initiateDeath so this block runs once; with allowedToDie off, the
			// item stays alive at zero health.
			dead = true;
			if(EndlessController.instance != null && EndlessController.instance.insideEndless)
			{
				EndlessController.instance.lastKilledLocation = transform.position;
			}
			initiateDeath();
		}
		
		if(dead && !finalDeathSequence) 
		{
			// && binds tighter than ||, so this proceeds when not waiting for a flag, or when
			// waiting and the flag exists and is set.
			if(waitForFlagBeforeDeath && initiateFinalDeathFlag != null && initiateFinalDeathFlag.set || !waitForFlagBeforeDeath)
			{
				// if 0 deathLength, gtfu
				if(deathLength <= 0) 
				{
					// deathLength reaches zero only after deathSequence has counted it down, or at
					// once when configured as zero; finalDeathSequence stops this block from
					// repeating.
					finalDeathSequence = true;
					
					// drop resources
					if(DropResourcesOnDeath) 
					{
						DropResources();
					}
					// fire projectiles
					if(projectileOnDeathCount > 0)
					{
						FireProjectiles();
					}
					
					//push the player
					if(pushPlayerForce > 0)
					{
						PushPlayer();
					}

					if(doDamageOnDeath)
					{
						// do damage to item
						// push affected objects;
						DoDamageOnDeath();
					}
					
					// The death flag is set only while the combat controller reports that the
					// player has not died.
					if(enableFlagOnDeath != null && !CombatController.combatcontroller.PlayerDied()) 
					{
						enableFlagOnDeath.set = true;
					}
					
					// The final effect's position falls back from finalDeathEffectLocation to the
					// model, then to this transform.
					if(finalDeathEffect != null) 
					{
						if(finalDeathEffectLocation != null) 
						{
							finalDeathEffect.Emit(finalDeathEffectLocation.position, finalDeathEffectLocation.forward, 1, true);
						}
						else if(itemModel != null) 
						{
							finalDeathEffect.Emit(itemModel.transform.position, itemModel.transform.forward, 1, true);
						}
						else 
						{
							finalDeathEffect.Emit(transform.position, transform.forward, 1, true);
						}
					}
					
					if(useHealthSlider && healthSlider != null) 
					{
						GuiController.report.ReturnObjectiveSlider(healthSlider);
					}
					
					// explode behaviour
					if(useFractureScript && exploder) 
					{
						if(finalExplosionLocation != null)
						{
							exploder.Explode(finalExplosionLocation.position, explosionForceFinal, 100, false, false, true, false, torqueForceFinal, exploderChunkHolder);
						}
						else 
						{
							exploder.Explode(itemModel.transform.position, explosionForceFinal, 100, false, false, true, false, torqueForceFinal, exploderChunkHolder);
						}
					}

					// manage the laser fence if required;
					if(ManageFences)
					{
						for(int i = 0; i < WallSections.Length;i++)
						{
							WallSections[i].TurnOff();
						}
					}
					
					// turn things on and off after death
					if(enableOnDeathEnd.Length > 0)
					{
						foreach(GameObject item in enableOnDeathEnd)
						{
							item.SetActive(true);
						}
					}
					if(disableOnDeathEnd.Length > 0)
					{
						foreach(GameObject item in disableOnDeathEnd)
						{
							item.SetActive(false);
						}
					}
					
					// self delete
					if(deleteSelfAfterDeath) 
					{
						// Destroys the whole game object five seconds later.
						Invoke("DeleteSelf", 5);
					}
				}
			}
		}
		
		// Must stay last so the next frame's change check and damageTaken see only that frame's
		// change.
		currentHealthCache = health;
	}
	
	private void DeleteSelf() 
	{
		Destroy(gameObject);
	}
	
	private void FireProjectiles() 
	{
		// Fires projectileOnDeathCount pooled projectiles, cycling through the spawn points.
		// Example: three locations and five projectiles use points 0, 1, 2, 0, 1. Directions are
		// random in the horizontal plane with a slight vertical tilt, and a pooled object without
		// BaseEnemyProjectile is skipped without advancing the point.
		int index = 0;

		if(projectileOnDeath != null)
		{
			for(int i = 0; i < projectileOnDeathCount; i++) 
			{
				
				BaseEnemyProjectile bep = UbhSingletonMonoBehavior <PoolManager>.instance.Get(projectileOnDeath, true).GetComponent<BaseEnemyProjectile>();
	
				if(bep != null)
				{
					Transform location = projectileOnDeathLocations[index];
					bep.transform.position = location.position;
					
					Vector3 direction = new Vector3();
					direction.x = Random.Range(-1f, 1f);
					direction.z = Random.Range(-1f, 1f);
					direction.y = Random.Range(-0.05f, 0.05f);
					
					bep.FireForward(direction);
					
					index = (index >= (projectileOnDeathLocations.Length - 1)) ? 0 : index + 1;
				}
			}
		}
	}
	
	/// <summary>
	/// Optional start wait, then the sound, with a particle scheduled spawnParticleDelay later.
	/// After wait, the enemy appears facing forward, is detached from any threat wave, and is
	/// parented to the spawn point when asked.
	/// </summary>
	private IEnumerator SpawnEnemyInDock(float wait, Vector3 position, BaseEnemy spawnee, Vector3 forward, float startWait) 
	{
		if(startWait > 0)
		{
			yield return new WaitForSeconds(startWait);
		}
		
		spawningSound.Play();
		Invoke("PlaySpawnParticle", spawnParticleDelay);
		yield return new WaitForSeconds(wait);
		spawnee.Spawn(position);
		spawnee.threatWave = null;
		spawnee.transform.forward = forward;
		if(useSpawnLocationAsParent && spawnLocation != null)
		{
			spawnee.transform.parent = spawnLocation;
		}
	}
	
	private void PlaySpawnParticle()
	{
		spawningParticle.Play();
	}

	/// <summary>
	/// Comms and resource buildings push back linked warp gate and wave timings half a second after
	/// being disabled, and resource buildings also change the linked asteroid's layer. The despawn
	/// effect plays only when the item is disabled while still alive.
	/// </summary>
	void OnDisable() 
	{
		// on disable, increase spawn delay timer on linked comms buildings
		if(IsCommsBuilding) 
		{
			Invoke("IncreaseSpawnTimes", 0.5f);
		}
		else if(IsResourceBuilding)
		{
			Invoke("IncreaseSpawnTimes", 0.5f);
			EnableAsteroid();
		}
		
		if(releaseSliderOnDisable && useHealthSlider && healthSlider != null)
		{
				GuiController.report.ReturnObjectiveSlider(healthSlider);
		}
		
		if(despawnEffect != null && !dead)
		{
			despawnEffect.Emit(transform.position, Vector3.up, 1, true);
		}
	}
	
	/// <summary>
	/// Waits the stagger delay given by Update, then places the enemy and clears its threat wave
	/// link.
	/// </summary>
	private IEnumerator SpawnEnemy(float wait, Vector3 position, BaseEnemy spawnee) 
	{
		yield return new WaitForSeconds(wait);
		spawnee.Spawn(position);
		spawnee.threatWave = null;
	}
	
	// POST DEATH METHODS
	private void PushPlayer() 
	{
		// Caches the ship's constraints and drag before zeroing them so ResetPlayerConstraints can
		// restore them; the freed body then takes an explosion force from this item's position and
		// a random torque scaled by torquePlayerForce. Four seconds later, ResetPlayerRotation
		// starts the recovery.
		playerConstraints = SetStaticShipObject.ship.GetComponent<Rigidbody>().constraints;
		playerAngularDragCache = SetStaticShipObject.ship.GetComponent<Rigidbody>().angularDrag;
		playerDragCache = SetStaticShipObject.ship.GetComponent<Rigidbody>().drag;
		
		SetStaticShipObject.ship.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
		SetStaticShipObject.ship.GetComponent<Rigidbody>().angularDrag = 0;
		SetStaticShipObject.ship.GetComponent<Rigidbody>().drag = 0;
		
		SetStaticShipObject.ship.GetComponent<Rigidbody>().AddExplosionForce(pushPlayerForce, transform.position, 500);
		SetStaticShipObject.ship.GetComponent<Rigidbody>().AddTorque(Random.insideUnitSphere * torquePlayerForce);
		
		// begin resetting the players tilt, etc, if extreme angle achieved
		Invoke("ResetPlayerRotation", 4);
	}
				
	private void ResetPlayerRotation()
	{
		// Keeps the ship's heading but tweens pitch and roll to zero and its height to y 0 over
		// two seconds, then restores the cached physics settings once the tween has had time to
		// finish.
		float newRotX = 0;
		Vector3 newRotation;
		Quaternion rot = SetStaticShipObject.ship.transform.rotation;
		Vector3 eu = rot.eulerAngles;
		newRotation = new Vector3(newRotX, eu.y, 0);
		
		Sequence seq = DOTween.Sequence();
		seq.Append(SetStaticShipObject.ship.transform.DORotate(newRotation, 2));
		seq.Join(SetStaticShipObject.ship.transform.DOMoveY(0, 2));
		seq.Play ();
		
		// open reset constraints method;
		Invoke("ResetPlayerConstraints", 2);
	}
	
	private void ResetPlayerConstraints()
	{
		SetStaticShipObject.ship.GetComponent<Rigidbody>().constraints = playerConstraints;
		SetStaticShipObject.ship.GetComponent<Rigidbody>().angularDrag = playerAngularDragCache;
		SetStaticShipObject.ship.GetComponent<Rigidbody>().drag = playerDragCache;
	}
	
	private void EnableAsteroid()
	{
		if(LinkedAsteroid != null)
		{
			// Sets the linked asteroid's layer to 9 when this resource building is disabled.
			LinkedAsteroid.gameObject.layer = 9;
		}
	}
	
	private void DropResources() 
	{
		// Resource types are walked in the order the level controller returns them: each type
		// spawns repeatedly while the remaining count minus its value stays above zero, and the
		// walk moves on when it would not or when the pool has none. Example: ResourceCount 25
		// with values 10, 5, 1 spawns 10, 10, then four 1s, leaving 1, since the test is strictly
		// greater than zero.
		LevelResource[] tempResources = LevelController.levelcontroller.sortedScrapResources();
		bool lootboxDropped = false;
		
		// A lootbox may drop independently of the resources, with the level's lootbox chance; the
		// prefab is loaded from Resources on each drop.
		if(Random.value <= LevelController.levelcontroller.lootboxSpawnChance)
		{
			// Spawn lootbox:
			GameObject lootbox = (GameObject)Resources.Load("Resource/Lootbox", typeof(GameObject));
			lootbox = Instantiate(lootbox);
			lootbox.transform.position = transform.position;
			LootboxPickup lBox = lootbox.GetComponent<LootboxPickup>();
			lBox.isLevelLootbox = false;
			lootbox.SetActive(true);
		}		
		
		
		int itemNum = 0;
		if(tempResources.Length > 0) 
		{
			while(!lootboxDropped) 
			{
				if(ResourceCount - tempResources[itemNum].resourceValue > 0) 
				{
					if(spawnResource(tempResources[itemNum].resourceType, transform.position + StarMaths.randomPointInsideCircleMinDistance(outerResourceDistance, innerResourceDistance), 0.2f))
					{
						ResourceCount -= tempResources[itemNum].resourceValue;
					}
					else
					{
						if((itemNum + 1) > tempResources.Length - 1)
						{
							lootboxDropped = true;
						}
						else
						{
							itemNum += 1;
						}
					}
				}
				else 
				{
					if((itemNum + 1) > tempResources.Length - 1)
					{
						lootboxDropped = true;
					}
					else
					{
						itemNum += 1;
					}
				}
			}
		}
	}

	private bool spawnResource(ResourceType rt, Vector3 position, float WaitTime) 
	{
		// Returns false when the pool has no free resource of this type, which makes DropResources
		// move on to the next type. The spawn height is forced to 1.
		bool success = false;
		Resource resource = ResourcePool.resourcepool.GetResource(rt);
		
		if(resource != null) 
		{
			resource.isSpawning = true;
			success = true;
			StartCoroutine(spawnResourceRoutine(WaitTime, resource, new Vector3(position.x, 1, position.z)));
		}
		return success;
	}
	
	private IEnumerator spawnResourceRoutine(float Wait, Resource r, Vector3 pos) 
	{
		yield return new WaitForSeconds(Wait);
		r.Spawn(pos,-1);
	}

	private void IncreaseSpawnTimes()
	{

		// warpgates
		if(AdditionalWarpTimeOnDeath > 0)
		{
			// Adds the configured seconds to both ends of every linked warp gate's interval and
			// every ThreatSpawn wave's interval; each call adds again, so repeated disables stack.
			for(int i = 0; i < LinkedWarpgates.Length; i++)
			{
				LinkedWarpgates[i].minimumSpawnTime += AdditionalWarpTimeOnDeath;
				LinkedWarpgates[i].maximumSpawnTime += AdditionalWarpTimeOnDeath;
			}
		}
		// waves
		if(AdditionalWaveTimeOnDeath > 0)
		{
			for(int i = 0; i <  ThreatSpawn.spawncontrol.waves.Length; i++)
			{
				ThreatSpawn.spawncontrol.waves[i].waveTimeMin += AdditionalWaveTimeOnDeath;
				ThreatSpawn.spawncontrol.waves[i].waveTimeMax += AdditionalWaveTimeOnDeath;
			}
		}	
	}

	private void ActivateEffect(DamageEffect effect) 
	{
		effect.effect.SetActive(true);
	}
	
	private void DeactivateEffect(DamageEffect effect) 
	{
		effect.effect.SetActive(false);
	}
	
	// death things
	/// <summary>
	/// Initiates the death sequence.
	/// </summary>
	private void initiateDeath() 
	{

		// trigger any other IHMs that aren't actually dead yet;
		for(int i = 0; i < otherIHMs.Length;i++)
		{
			// Linked managers still alive are zeroed through DieDieDie; each then starts its own
			// death on its next Update.
			if(otherIHMs[i] != null && !otherIHMs[i].dead)
			{
				otherIHMs[i].DieDieDie();
			}
		}
		
		// enable or disable stuff - start
		
		// explode stuff
		if(useFractureScript && exploder && explosionForceInitial != 0) 
		{
			// The fracture object is activated before its first explosion, which uses the initial
			// force, radius and torque.
			exploder.gameObject.SetActive(true);
			if(initialExplosionLocation != null)
			{
				exploder.Explode(initialExplosionLocation.position, explosionForceInitial, initialExplodeRadius, false, false, true, false, torqueForceInitial, exploderChunkHolder);
			}
			else
			{
				exploder.Explode(itemModel.transform.position, explosionForceInitial, initialExplodeRadius, false, false, true, false, torqueForceInitial, exploderChunkHolder);
			}
		}
		
		if(disableOnDeathStart.Length > 0)
		{
			foreach(GameObject item in disableOnDeathStart)
			{
				if(item != null)
				{
					item.SetActive(false);
				}
			}
		}
		if(enableOnDeathStart.Length > 0)
		{
			foreach(GameObject item in enableOnDeathStart)
			{
				if(item != null)
				{
					item.SetActive(true);
				}
			}
		}

		// disable all turrets - in case of harmful rigidbody parts;
		for(int i = 0; i < fixedTurrets.Length; i++)
		{
			if(fixedTurrets[i] != null)
			{
				// Turret health is zeroed even when turrets are not the health source.
				fixedTurrets[i].health = 0;
			}
		}
		for(int i = 0; i < hatchways.Length; i++)
		{
			if(hatchways[i] != null && hatchways[i].activeInHierarchy)
			{
				hatchways[i].SetActive(false);
				if(hatchwayDeathEffect != null)
				{
					hatchwayDeathEffect.Emit(hatchways[i].transform.position, hatchways[i].transform.up, 1, true);
				}
			}
		}

		// trigger flag if desired;
		if(enableFlagOnDeathStart != null)
		{
			enableFlagOnDeathStart.set = true;
		}
		
		// enable or disable stuff - end
		StartCoroutine(deathSequence());
	}
		
	/// <summary>
	/// Counts deathLength down by random waits and emits one randomly chosen death effect per wait,
	/// at a random point in a bounds-sized box offset by half of bounds from the model. The offset
	/// is turned by the model's rotation when useModelRotationInDeathEffects is set. While
	/// waitForFlagBeforeDeath is on, it keeps going past zero until the final flag is set. It needs
	/// itemModel and at least one resolved death effect whenever the loop runs.
	/// </summary>
	private IEnumerator deathSequence() 
	{
		int locIndex = 0;
		Vector3 direction = new Vector3();
		while(deathLength > 0 || (waitForFlagBeforeDeath && !initiateFinalDeathFlag.set)) 
		{
			float time = Random.Range(timeBetweenEffectRange.x, timeBetweenEffectRange.y);
			// deathLength can end slightly below zero, which still satisfies Update's check of
			// zero or less.
			deathLength -= time;
			yield return new WaitForSeconds(time);
			if(useModelRotationInDeathEffects) 
			{
				deathEffectsList[Random.Range(0, deathEffectsList.Count)].Emit(itemModel.transform.position + itemModel.transform.rotation * (-(bounds)/2 + StarMaths.RandomPointInsideBoxBounds(bounds)), itemModel.transform.forward, 1, true);
				
			}
			else 
			{
				deathEffectsList[Random.Range(0, deathEffectsList.Count)].Emit(itemModel.transform.position + -(bounds/2) + StarMaths.RandomPointInsideBoxBounds(bounds), itemModel.transform.forward, 1, true);
			}

			// fire projectiles
			if(projectileOnDeath != null)
			{
				// One pooled projectile per burst, cycling through projectileOnDeathLocations as
				// FireProjectiles does; the direction's y stays zero from its construction.
				BaseEnemyProjectile bep = UbhSingletonMonoBehavior <PoolManager>.instance.Get(projectileOnDeath, true).GetComponent<BaseEnemyProjectile>();
	
				if(bep != null)
				{
					Transform location = projectileOnDeathLocations[locIndex];
					bep.transform.position = location.position;
					
					direction.x = Random.Range(-1f, 1f);
					direction.z = Random.Range(-1f, 1f);
					bep.FireForward(direction);
					
					locIndex = (locIndex >= (projectileOnDeathLocations.Length - 1)) ? 0 : locIndex + 1;
				}
			}
		}
	}
	
	public float HealthPercent()
	{
		// The same ratio Update stores in healthPercent, computed on demand.
		return health/startHealth;
	}
	
	private void DoDamageOnDeath()
	{
		// as the crow flies;
		float distance = Vector3.Distance(SetStaticShipObject.shipTransformCache.position, transform.position);
		// Damage falls off linearly from the centre and is truncated to an int. Example: distance
		// 5, pushDistance 20 and pushDamage 100 give (1 - 0.25) × 100 = 75.
		if(distance < pushDistance)
		{
			CombatController.combatcontroller.deductHealth((int)((1-(distance/pushDistance)) * pushDamage), transform.position, false);
		}
		
		//push me!
		Collider [] hits = Physics.OverlapSphere(transform.position, pushDistance, (int)affectedPushLayers);
		// Enemies hit are pushed through their root BaseEnemy when pushEnemiesOnDeath is on; any
		// hit that fails the first test, the ship's own transform or any hit while enemy pushing
		// is off, pushes the ship instead, once per such hit.
		for(int i = 0; i < hits.Length; i++)
		{
			if (hits [i].transform != SetStaticShipObject.shipTransformCache && pushEnemiesOnDeath) 
			{
				BaseEnemy baseEnemy = null;
				baseEnemy = hits[i].transform.root.GetComponent<BaseEnemy>();
				if(baseEnemy != null)
				{
					baseEnemy.rigidbody().AddExplosionForce(enemyPushForce, transform.position, 500, 0, ForceMode.Impulse);
				}
			}
			else
			{
				SetStaticShipObject.rigidbody.AddExplosionForce(playerPushForce, transform.position, 500, 0, ForceMode.Impulse);
			}
		}
	}
	
	public void takeDamage(float damage) 
	{
		// Damage applies unless requireFlagBeforeDamage is set and its flag is not yet set; the
		// subtraction only lasts when no turrets or sections rebuild health in Update.
		if((requireFlagBeforeDamage && requiredFlag.set)||!requireFlagBeforeDamage) 
		{
			health -= damage;
		}
	}

	/// <summary>
	/// Per-item flag pair read each Update; the StoryFlag fields are filled in Start from the two
	/// tags.
	/// </summary>
	[System.Serializable]
	public struct ActivatorList
	{
		public string activateOnFlagString;
		public string deactivateOnFlagString;
		public GameObject item;
		[HideInInspector]
		public bool active;
		[HideInInspector]
		public StoryFlag activateOnFlag;
		[HideInInspector]
		public StoryFlag deactivateOnFlag;
	}

	/// <summary>
	/// One assistance wave: it becomes eligible below percentageHealth, counts timer up to
	/// spawnTime, and summons quantity scaled by threat. OnEnable resets waveEnabled and clears it
	/// there when the level-coded flag is already set.
	/// </summary>
	[System.Serializable]
	public struct AssistanceItem
	{
		public float percentageHealth;
		public float spawnTime;
		[HideInInspector]
		public float timer;
		public EnemyTypes enemyType;
		public bool bossWave;
		public int quantity;
		public float timeBetweenSpawn;
		public bool waveEnabled;
		[Header ("Wave Flag")]
		public bool disableWaveWhenFlagSet;
		public LevelCode levelCode;
		public string flagTag;
	}

	/// <summary>
	/// An effect emitted repeatedly near the player; effectitem is resolved in Start and the struct
	/// is handed by value to its EffectEmit coroutine.
	/// </summary>
	[System.Serializable]
	public struct ConstantEffect
	{
		public string effectItemString;
		public Transform effectEmitLocation;
		[MinMaxSlider(0, 1)]
		public Vector2 timeBetweenEffectRange;
		[HideInInspector]
		public EffectsItem effectitem;
	}

	/// <summary>
	/// A GameObject toggled by Update when health crosses activateAtHealthPercent, on a 0 to 100
	/// scale.
	/// </summary>
	[System.Serializable]
	public struct DamageEffect
	{
		public float activateAtHealthPercent;
		public GameObject effect;
		[HideInInspector]
		public bool active;
	}

	/// <summary>
	/// A story flag set once health falls to setAtHealthPercent, on a 0 to 100 scale.
	/// </summary>
	[System.Serializable]
	public struct FlagToSet
	{
		public float setAtHealthPercent;
		public string flagString;
		[HideInInspector]
		public StoryFlag flag;
	}
}
