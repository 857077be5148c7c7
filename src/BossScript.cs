using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BossScript : BaseEnemy {

	[HideInInspector]public List<BaseEnemyProjectile> projectiles = new List<BaseEnemyProjectile>();
	public List<BaseEnemyProjectile> aimedAttackProjectiles = new List<BaseEnemyProjectile>();
	//Enums to set the State of the state machine
	public enum BossState
	{
		landing,
		Idle,
		AimedAttack,
		DashAttack,
		Charge,
		SprayAndPray,
		Spawn,
		rest
	};
	
	public float currentStateTimer;
	public float currentStateTime;

	//State times - Time the boss remains in a state
	public float landingTime;
	public float idleTime;
	public float AimedAttackTime;
	public float DashAttackTime;
	public float SprayandPrayTime;
	public float restTime;
	public float spawningTime;
	public float aimedAttackTime;
	public BossState curState;

	//used for debug only to return to the current state.
	public bool debugMode;

	//Reporting back to the BossController once an enemy receives a hit
	[HideInInspector]
	public BossSpawn reportDeathTo;

	//Animator to controll the transition states
	public Animator bossAnimator;

	//Boss Health Bar Placeholder
	[Header("Boss Health Bar")]
	public GameObject bossHealthBar;

	//Object Spawning
	[Header("Spawn Routine Amounts")]
	public float minSpawnRadius;		//minimum amount
	public float maxSpawnRadius;		//maximum amount
	public EnemyTypes[] SpawnEnemies;	//What enemies we're going to spawn for the boss
	public int[] SpawnEnemyQuantity;	//how many enemies we're going to spawn in total
	public float[] timeBetweenEnemies;	//When handling two types, this will be the time between spawning each enemy

	//Spray and Pray
	[Header("Spray and Pray Variables")]
	public GameObject projectile;		//placeholder attirubte to temporally set the overloard
	public float phase1CoolDown;
	public float phase2CoolDown;		//create a cool down between each shot, used to handle each phase
	public bool phase1;
	public bool phase2;					//turns on/off the phase
	float firingTimer;					//keeps track of time

	public AudioSource sprayChargeUp;		//the sound that plays when the enemy is spawning
	public ParticleSystem sprayFireParticle;
	public Transform sprayFirePoint;

	//Sound effect attributes
	[Header("Sound Effect Settings")]
	public AudioSource fireSound;
	[Range(0f,1.0f)]
	public float volumeRangeMin;	//The minimum amount of volume the sound could be at
	
	[Range(0f,1.0f)]
	public float volumeRangeMax;	//Maximum volume
	
	[Range(0f, 1.0f)]
	public float pitchRangeMin;
	
	[Range(0f,1.0f)]
	public float pitchRangeMax;
	
	//DashAttack attributes
	[Header("Dash Attack")]
	public float dashDamage;		//the amount the boss takes off the player on hit

	//Aimed Attack - Used in the Battle of Ballecca
	[Header("Aimed Attack")]
	public GameObject aimedAttackProjectile;	//The bullet the boss is going to fire at the nearest enemy
	public float aimedQuantityOfShots;		//How many bullets are we are going to be firing in a single instance
	public float aimedTimeBetweenShots;		//How long in times is it between the time between shots
	float aimedTimer;						//Used to store the aimed Attack time

	//Sound effect attributes
	public AudioSource aimedAttackStart;		//The Sound of the railgun before firing
	public AudioSource aimedFireSound;			//The Railgun Sound
	public bool aimedAttackTrigger;				//Used to trigger the Firing
	
	[Range(0f,1.0f)]
	public float aimedVolumeRangeMin;		//min range of volume for sound
	
	[Range(0f,1.0f)]
	public float aimedVolumeRangeMax;		//max range of volume for sound
	
	[Range(0f, 1.0f)]
	public float aimedPitchRangeMin;		//min rage for pitch
	
	[Range(0f,1.0f)]
	public float aimedPitchRangeMax;		//max range for sitch
	
	//Destory this enemy
	public bool triggerDeath;				//used to cause boss to die

	// Use this for initialization
	void Start () {

		curState = BossState.landing;
		currentStateTimer = 0;
		currentStateTime = landingTime;

		GameObject projectileObject;


		for (int i = 0; i < projectileQuantity; i++)
		{
			projectileObject = Instantiate(projectile) as GameObject;
			projectileObject.SetActive(false);
			projectiles.Add(projectileObject.GetComponent<BaseEnemyProjectile>());
		}


		for (int i = 0; i < aimedQuantityOfShots; i++)
		{
			projectileObject = Instantiate(aimedAttackProjectile) as GameObject;
			projectileObject.SetActive(false);
			aimedAttackProjectiles.Add(projectileObject.GetComponent<BaseEnemyProjectile>());
		}
		//health bar

		health = startHealth;
		if (deathEffect == null) {
			deathEffect = EffectsController.effectscontroller.GetParticleByID (deathEffectTag);
		}

		//As the players enter the level the Boss health will play in the top right of the screen.
		bossHealthBar.SetActive (true);
	}

	//SHIP EFFECTS
	public override void ApplyTemporalField(float time, float amount)
	{
		if (canBeSlowed)
		{
			temporalAdjustment = amount;
			isSlowed = true;
			maxLookAtRotationDelta = originalMaxLookAtRotationDelta * temporalAdjustment;
			CancelInvoke("UndoTemporalField");
			Invoke("UndoTemporalField", time);
		}
	}
	
	public override void UndoTemporalField()
	{
		CancelInvoke("UndoTemporalField");
		isSlowed = false;
		maxLookAtRotationDelta = originalMaxLookAtRotationDelta;
		
	}



	// Update is called once per frame
	void Update () {
		//always check to see that the timer is counting
		currentStateTimer += Time.deltaTime;

		if (health > 0)
		{
			//The boss isn't being seen or is playing the opening animation
			if (currentStateTimer > currentStateTime)
			{
				currentStateTimer = 0;
				currentStateTime = 0;

				if (!debugMode)
				{
					if (curState == BossState.landing)
					{
						isSpawning = false;
						EnemyController.control.Register(this);
					}

					//Reset the AimedAttack, set it to straight ahead at the time of the breakpoint
					if (curState == BossState.AimedAttack)
					{
						transformCache.parent.rotation =Quaternion.Euler(0, 0, 0);
					}
				}

				//After
				//special state changing
				if (curState == BossState.SprayAndPray && !debugMode)
				{
					//if it just finished spraying, go back to a normal idle state
					curState = BossState.rest;
					currentStateTime = restTime;
				}
				else
				{
					int changeState = 0;
					//transition to a new state
					if (!debugMode)
					{
						bool searching = false;
						while (!searching)
						{
							changeState = Convert.ToInt32(Mathf.Floor(UnityEngine.Random.Range(1, Enum.GetValues(typeof(BossState)).Length - 1 - 0.01f)));

							if (changeState != (int)curState)
							{
								searching = true;
							}
						}
					}
					else
					{
						changeState = (int)curState;
					}

					switch ((BossState)changeState)
					{
					case BossState.Idle:
						//Start the Idle Animation
						bossAnimator.SetTrigger("Idle");

						currentStateTime = idleTime;
						bossAnimator.SetBool("IdleState", true);
						curState = BossState.Idle;
						break;
					case BossState.Charge:
					
						break;

					case BossState.Spawn:
						bossAnimator.SetTrigger("Spawn");
						curState = BossState.Spawn;
						SpawnMobs();					//Spawn enemies to fight
						currentStateTime = spawningTime; //Set the time the boss will spend in spawning state
						
						break;

					case BossState.SprayAndPray:

						//Fire off an animation
						bossAnimator.SetTrigger("Spray");

						//playe the charge up sound
						sprayChargeUp.Play();

						//start the firing countdown
						firingTimer = 0;

						currentStateTime = SprayandPrayTime;
						curState = BossState.SprayAndPray;
						break;
					
					case BossState.DashAttack:
						//Play Aggressive Animation
						bossAnimator.SetTrigger("DashAttack");

						currentStateTime = DashAttackTime;
						curState = BossState.DashAttack;
						break;

					case BossState.AimedAttack:
						//Play Aggressive Animation

						aimedAttackStart.Play();

						aimedTimer = 0;

						currentStateTime = AimedAttackTime;
						bossAnimator.SetTrigger("Aiming");
						curState = BossState.AimedAttack;
						break;

					}
				}
			}

			//State handling
			if (curState == BossState.SprayAndPray)
			{
				if (phase1)
				{
					firingTimer += Time.deltaTime;
					if (firingTimer > phase1CoolDown)
					{
						firingTimer = 0;
						FireProjectile();
					}
				}else if (phase2)
				{
					firingTimer += Time.deltaTime;
					if (firingTimer > phase2CoolDown)
					{
						firingTimer = 0;
						FireProjectile();
					}
				}
			}
			else if (curState == BossState.AimedAttack)
			{
				//rotate the boss, then fire off a shot
				rotationTarget = BossRotationTarget();
				if (Quaternion.Angle(transformCache.parent.rotation, rotationTarget) > rotationEpsilon)
				{
					transformCache.parent.rotation = Quaternion.RotateTowards(transformCache.parent.rotation, rotationTarget, maxLookAtRotationDelta * Time.deltaTime);
				}
				//fire off the shot
				aimedTimer += Time.deltaTime;
				if (aimedTimer > aimedTimeBetweenShots)
				{
					aimedTimer = 0;
					FireAimedProjectile();
				}
			}
		}
		else
		{

			//death state
			if (isDead == false)
			{
				isDead = true;
				EnemyController.control.DeRegister(this);
				EnemyController.control.DeRegister(this);		//Remove The boss from any collections
				bossAnimator.SetTrigger("Death");
				deathSound.Play();								//sound the alarm
			}

			//low the boss out of the area
			//doing animation

			if (triggerDeath)
			{
				reportDeathTo.ReportBossKilled();
				DisableMeshes();
				DisableMovementMeshes();
				deathEffect.Emit(transformCache.position, transformCache.forward, 0, true);
				
				//endless flag
				if(EndlessController.instance != null &&
					EndlessController.instance.insideEndless == true){
					EndlessController.instance.lastKilledLocation = transformCache.position;
				}
				
				transform.parent.gameObject.SetActive(false);
				Destroy(transform.parent.gameObject);
			}
		}
	}

	protected Quaternion BossRotationTarget()
	{
		Vector3 pointTarget = SetStaticShipObject.shipTransformCache.position - transformCache.parent.position;
		
		pointTarget.y = 0;
		//if we invert the sign of the target then this thing will look away from the shit
		
		pointTarget = -pointTarget;				//this inverts the rotation, but it works which is the main thing
		
		return Quaternion.LookRotation(pointTarget);
	}

	void SpawnMobs(){	//an aggressive move in which the boss will spawn multiple mobs of enemy croft
		float waitDelay = 1;
		for (int i = 0; i < SpawnEnemies.Length; i++){
			waitDelay = 1;
			for (int j = 0; j < SpawnEnemyQuantity[i]; j++){		//execute time spin later
				BaseEnemy enemy = EnemyPoolController.poolControl.inactiveEnemy(SpawnEnemies[i], false);
				if (enemy != null){
					enemy.isSpawning = true;
					StartCoroutine(SpawnEnemy(waitDelay, this.transformCache.position + StarMaths.randomPointInsideCircleMinDistance(minSpawnRadius, maxSpawnRadius), enemy));
					waitDelay += timeBetweenEnemies[i];
				}
			}
		}
	}

	IEnumerator SpawnEnemy(float wait, Vector3 position, BaseEnemy spawnee){
		yield return new WaitForSeconds(wait);
		//register a new baseenemy from the pool to spawn instead of creating a new object each time
		spawnee.Spawn(position);	//spawn in
	}

	//damage
	public override void DoDamage(BaseProjectile proj, float damage, DamageType typeOfDamage){

		//Boss has diferent responses for certain states
		if (curState != BossState.DashAttack && curState != BossState.Spawn)
		{
			health -= Convert.ToInt32(damage * DamageMultiplier((int)typeOfDamage));
			
			if (ChallengeController.instance != null && ChallengeController.instance.insideChallenge){
				ChallengeController.instance.UpdateStat(ChallengeController.ChallengeStatType.DamageDealt, damage * DamageMultiplier((int)typeOfDamage));
			}
		}
	}


	void FireAimedProjectile(){
		for (int i = 0; i < aimedAttackProjectiles.Count; i++){
			if (!aimedAttackProjectiles[i].isActive()){		//hey, this is available, activate this one!
				BaseEnemyProjectile proj = aimedAttackProjectiles[i];
				
				if (aimedFireSound != null)
				{
					aimedFireSound.pitch = UnityEngine.Random.Range(aimedPitchRangeMin, aimedPitchRangeMax);
					aimedFireSound.volume = UnityEngine.Random.Range(aimedVolumeRangeMin, aimedVolumeRangeMax);
					aimedFireSound.Play();
				}
				
				proj.transform.position = transformCache.position;
				
				proj.Fire(SetStaticShipObject.shipTransformCache.position);

				return;
			}
		}
	}



	void FireProjectile(){
		for (int i = 0; i < projectiles.Count; i++){
			if (!projectiles[i].isActive()){		//hey, this is available, activate this one!
				BaseEnemyProjectile proj = projectiles[i];
				
				if (fireSound != null)
				{
					fireSound.pitch = UnityEngine.Random.Range(pitchRangeMin, pitchRangeMax);
					fireSound.volume = UnityEngine.Random.Range(volumeRangeMin, volumeRangeMax);
					fireSound.Play();
				}

				sprayFireParticle.Emit(1);

				proj.transform.position = sprayFirePoint.position;
				
				proj.FireForward(sprayFirePoint.forward);
				
				return;
			}
		}
	}

	//dash attack
	void OnCollisionEnter(Collision collision){
		if (collision.collider.CompareTag("Player") && curState == BossState.DashAttack){		//was there a collision with the player?
			CombatController.combatcontroller.deductHealth((Convert.ToInt32(dashDamage)),collision.contacts[0].point, false);
		}
	}
}
