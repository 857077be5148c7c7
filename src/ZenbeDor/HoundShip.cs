/*
 * An enemy that chases the player ship and, once a three-second fuse has run and it is within
 * chargedStartDistance, switches to a heavier, faster charge; after charging for attackSetWaitTime
 * it explodes, damaging the player by distance, pushing nearby enemies and the player away, and
 * deactivating itself. The speedSet flag marks the charge phase and is read by several methods:
 * while it is set, incoming damage is scaled by attackingDamageReduction, slow fields scale the
 * attacking speed instead of the normal one, and sideways strafing stops. Update drives the fuse,
 * charge and explosion, and sets strafeOk from a forward raycast. FixedUpdate applies the strafe
 * force when strafeOk is set.
 */
using UnityEngine;
using Pathfinding;

public class HoundShip : BaseEnemy {
	
	[Header("Sound Effect Settings")]
	public AudioSource fireSound;
	[Range(0, 1)]
	public float volumeRangeMin;
	[Range(0, 1)]
	public float volumeRangeMax;
	[Range(0, 1)]
	public float pitchRangeMin;
	[Range(0, 1)]
	public float pitchRangeMax;
	
	/// <summary>
	/// Set to true only by BeetleInRange and cleared in OnEnable.
	/// </summary>
	bool attackInRange;
	
	bool isAttacking;
	
	/// <summary>
	/// True from the moment the charge begins; only OnEnable clears it, so a pooled ship starts
	/// each life in the normal phase.
	/// </summary>
	bool speedSet;
	
	[Header("Effects")]
	public GameObject glowParticleSystem;
	public string glowTrailEffectString;
	EffectsItem glowTrailEffect;
	public float glowEmitTime;
	/// <summary>
	/// Seconds since the last glow trail emission during the charge.
	/// </summary>
	float glowEmitTimer;
	public string explodeEffectString;
	EffectsItem explodeEffect;
	public string explodeChargeEffectString;
	EffectsItem explodeChargeEffect;
	public AudioSource explodeChargeAudio;

	[Header("Stafe Force")]
	public float forwardCheckDistance;
	public float strafeForce;
	/// <summary>
	/// Captured from strafeForce on the first OnEnable where it is still zero; slow fields scale
	/// from this value so repeated slows don't compound.
	/// </summary>
	float originalStrafeForce;
	
	public LayerMask enemyBlockLayer;
	/// <summary>
	/// Set in Update when a forward raycast hits enemyBlockLayer; FixedUpdate only strafes while it
	/// is true.
	/// </summary>
	bool strafeOk;
	
	[Header("Attacking Control")]
	public float normalWeight;
	public float normalThrust;
	
	public float attackingWeight;
	public float attackingThrust;
	/// <summary>
	/// Captured once from attackingThrust, so slowing during a charge can be scaled and undone from
	/// a fixed base.
	/// </summary>
	float originalAttackingSpeed;
	
	/// <summary>
	/// Maximum angle in degrees between the current and target rotation for the blocking raycast to
	/// run.
	/// </summary>
	public float blockCheckRotationWithinStart = 0.5f;
	public float chargedStartDistance;
	
	/// <summary>
	/// Multiplier on damage taken while charging, e.g. 0.25 turns a 20-point hit into 5.
	/// </summary>
	public float attackingDamageReduction;
	
	public float Damage;
	
	/// <summary>
	/// Scaled seconds spent charging; the explosion fires once it exceeds attackSetWaitTime.
	/// </summary>
	float attackSetWaitTimer;
	public float attackSetWaitTime;
	
	/// <summary>
	/// Frame counter that throttles the charge effect emission.
	/// </summary>
	int chargeEffectCounter;
	
	[Header("Success Explode Data")]
	public float playerPushForce;
	public float enemyPushForce;
	public AnimationCurve pushCurve;
	public LayerMask affectedPushLayers;
	/// <summary>
	/// Radius of the push sphere and the divisor that maps the player's distance onto damageCurve.
	/// </summary>
	public float maxDistance;
	
	public AnimationCurve damageCurve;
	
	
	
	/// <summary>
	/// Becomes true once fuseTimer reaches three seconds; the charge cannot start before that.
	/// </summary>
	bool fuse;
	float fuseTimer;
	
	/// <summary>
	/// Example while charging: damage 20, type multiplier 1.5, reduction 0.5 gives 15 off health,
	/// and the same amount goes to the challenge stat.
	/// </summary>
	public override void DoDamage(BaseProjectile proj, float damage, DamageType typeOfDamage) {
		if(!speedSet) {
			health -= damage * DamageMultiplier((int)typeOfDamage);
			if(ChallengeController.instance != null && ChallengeController.instance.insideChallenge)
			{
				ChallengeController.instance.UpdateStat(ChallengeController.ChallengeStatType.DamageDealt,damage*DamageMultiplier((int)typeOfDamage));	
			}
		}
		else {
			health -= damage * DamageMultiplier((int)typeOfDamage) * attackingDamageReduction;
			if(ChallengeController.instance != null && ChallengeController.instance.insideChallenge)
			{
				ChallengeController.instance.UpdateStat(ChallengeController.ChallengeStatType.DamageDealt,damage*DamageMultiplier((int)typeOfDamage)*attackingDamageReduction);	
			}
		}
	}
	
	/// <summary>
	/// Example: amount 0.5 with originalSpeed 10 sets the agent speed to 5; the phase picks which
	/// base speed is scaled, and rescheduling the undo makes a fresh hit extend the slow.
	/// </summary>
	public override void ApplyTemporalField(float time, float amount) {
		if(canBeSlowed) {
			temporalAdjustment = amount;
			isSlowed = true;
			
			if(GetComponent<AIPathAgent>() != null) {
				if(speedSet) {
					GetComponent<AIPathAgent>().speed = originalAttackingSpeed * temporalAdjustment;
				}
				else {
					GetComponent<AIPathAgent>().speed = originalSpeed * temporalAdjustment;
				}
			}
			maxLookAtRotationDelta = originalMaxLookAtRotationDelta * temporalAdjustment;
			strafeForce = originalStrafeForce * temporalAdjustment;
			CancelInvoke("UndoTemporalField"); //just in case we have been hit beforehand
			Invoke("UndoTemporalField", time);
		}
	}
	
	
		    
	/// <summary>
	/// Restores the speed for whichever phase the ship is in now, so a charge that began while
	/// slowed returns to the full attacking speed.
	/// </summary>
	public override void UndoTemporalField() {
		CancelInvoke("UndoTemporalField");
		isSlowed = false;
		
		if(GetComponent<AIPathAgent>() != null) {
			if(speedSet) {
				GetComponent<AIPathAgent>().speed = originalAttackingSpeed;
			}
			else {
				GetComponent<AIPathAgent>().speed = originalSpeed;
			}
		}
		maxLookAtRotationDelta = originalMaxLookAtRotationDelta;
		strafeForce = originalStrafeForce;
	}
	
	/// <summary>
	/// Resets the charge, strafe and fuse state for a pooled re-enable; speed and mass are set
	/// after base.OnEnable runs, so the ship always restarts at normal thrust and weight.
	/// </summary>
	public override void OnEnable () {
		attackInRange = false;
		isAttacking = false;
		
		speedSet = false;
		
		ResetAI();
		
		if(originalAttackingSpeed == 0) {
			originalAttackingSpeed = attackingThrust;
		}
		
		if(originalStrafeForce == 0) {
			originalStrafeForce = strafeForce;
		}
		
		base.OnEnable();
		
		aiAgent.speed = normalThrust;
		rb.mass = normalWeight;
		attackSetWaitTimer = 0;
		strafeOk = false;
		
		if(glowParticleSystem != null) {
			glowParticleSystem.SetActive(true);
		}
		
		fuseTimer = 0;
		fuse = false;
		
	}
	/// <summary>
	/// Ensures the path agent has a target transform to move; ships that ignore movement AI or are
	/// props register at once and skip spawning, with the target parked on themselves.
	/// </summary>
	void Awake () {
		base.Awake();
		health = startHealth;
		rb = gameObject.GetComponent<Rigidbody>();
		
		if(fireSound != null) {
			fireSound.Stop();
		}
		if(explodeChargeAudio != null) {
			explodeChargeAudio.Stop();
		}
		aiAgent = GetComponent<AIPathAgent>();
		
		if(aiAgent.target == null) {
			var go = new GameObject();
			go.name = name + " target";
			aiAgent.target = go.transform;
		}
		
		if(ignoreMovementAI)
		{
			EnemyController.control.Register(this);
			isSpawning = false;
			this.aiAgent.target.transform.position = transform.position;
		}
        else if(propItem)
        {
            EnemyController.control.Register(this);
            isSpawning = false;
            this.aiAgent.target.transform.position = transform.position;
        }
	}
	
	void Start () {
		base.Start();
		// Effects are only looked up when an ID is given; Update calls glowTrailEffect and
		// explodeEffect without null checks.
		if(glowTrailEffectString != string.Empty)
		{
			glowTrailEffect = EffectsController.effectscontroller.GetParticleByID(glowTrailEffectString);
		}
		if(explodeEffectString != string.Empty)
		{
			explodeEffect = EffectsController.effectscontroller.GetParticleByID(explodeEffectString);
		}
		if(explodeChargeEffectString != string.Empty)
		{
			explodeChargeEffect = EffectsController.effectscontroller.GetParticleByID(explodeChargeEffectString);
		}
	}

	void EnableThis () {
		gameObject.SetActive(true);
	}
	
	void ResetAI() {
		hasFleed = false;
		isFleeing = false;
		
		sqrFleeDistance = Mathf.Pow(fleeDistance, 2);
		sqrFiringRange = Mathf.Pow(firingRange, 2);
	}
	
	public void BeetleInRange () {
		attackInRange = true;
	}
	
	public override void Update () {
		
		base.Update();
		
		if(!isSpawning) {
			
			// The fuse runs in scaled time, so a slow of 0.5 stretches the three seconds to six
			// real ones.
			if(fuseTimer < 3.0f) {
				
				if(isSlowed) {
					fuseTimer += Time.deltaTime * temporalAdjustment;
				}
				else {
					fuseTimer += Time.deltaTime;
				}
			}
			else {
				fuse = true;
			}
			
			// The charge starts once, on the first frame with a lit fuse and the player closer
			// than chargedStartDistance, switching mass and thrust to the attacking values.
			if(!speedSet && Vector3.Distance(transformCache.position, SetStaticShipObject.shipTransformCache.position) < chargedStartDistance && fuse) {
				speedSet = true;
				
				rb.mass = attackingWeight;
				aiAgent.speed = attackingThrust;
				if(explodeChargeAudio != null) {
					explodeChargeAudio.Play();
				}
			}
			
			if(speedSet && !isDead) {
				
				glowEmitTimer += Time.deltaTime;
				if(glowEmitTimer > glowEmitTime) {
					glowTrailEffect.Emit(transformCache.position, transformCache.forward,1,true);
					glowEmitTimer = 0;
				}
				
				// The countdown to explosion pauses while a story sequence is busy.
				if(!StoryController.controller.BusyWithStory()) {
					
					if(isSlowed) {
						attackSetWaitTimer += Time.deltaTime * temporalAdjustment;
					}
					else {
						attackSetWaitTimer += Time.deltaTime;
					}
				}
				
				//emit effect
				chargeEffectCounter++;
				// The counter goes up every frame, so the effect emits on every eleventh frame;
				// without an effect, nothing is emitted and the counter is not reset.
				if(chargeEffectCounter > 10)
				{
					if(explodeChargeEffect)
					{
						chargeEffectCounter = 0;
						explodeChargeEffect.Emit(transformCache.position, transformCache.forward,1,true);
					}
				}
				
				// The ship books its own death with the combat, spawn and enemy controllers before
				// exploding, and marks hasDeductedItself.
				if(attackSetWaitTime < attackSetWaitTimer) {
					CombatController.combatcontroller.RegisterEnemyDeath(typeOfEnemy, startHealth, transformCache.position);
					ThreatSpawn.spawncontrol.deductEnemy(typeOfEnemy);
					hasDeductedItself = true;
					EnemyController.control.DeRegister(this);
					
					if(EndlessController.instance != null && EndlessController.instance.insideEndless) {
						EndlessController.instance.lastKilledLocation = transformCache.position;
					}
					
					explodeEffect.Emit(this.transformCache.position, this.transformCache.forward, 1, true);
					
					//figure out damage on player
					float dist = Vector3.Distance(SetStaticShipObject.shipTransformCache.position, transformCache.position);
					CombatController.combatcontroller.deductHealth((int)(damageCurve.Evaluate(dist / maxDistance) * Damage * damageMultiplier), 
						transformCache.position, false);
					
					// Each collider in range is pushed by an impulse explosion force: the player
					// ship with playerPushForce, and any other collider whose root has a BaseEnemy
					// with enemyPushForce.
					var cols = Physics.OverlapSphere(transformCache.position, maxDistance, affectedPushLayers);
					for(int i = 0; i < cols.Length; i++) {
						if(cols[i].transform != SetStaticShipObject.shipTransformCache)
						{
							var e = cols[i].transform.root.GetComponent<BaseEnemy>();	
							if(e != null)
							{
								e.rigidbody().AddExplosionForce(enemyPushForce, transformCache.position, 500, 0, ForceMode.Impulse);
							}	
						}
						else
							SetStaticShipObject.rigidbody.AddExplosionForce(playerPushForce, transformCache.position, 500, 0, ForceMode.Impulse);
					}
					
					// After the ship is marked dead it is hidden and deactivated, and CancelInvoke
					// drops any pending undo of a slow; the rest of this Update still runs with
					// isDead set.
					isDead = true;
					attackSetWaitTimer = 0;
					DisableMeshes();
					DisableMovementMeshes();
					//disappear ship
					if(icon != null) {
						icon.SetActive(false);
					}
					if(collider != null) {
						collider.enabled = false;
					}
					gameObject.SetActive(false);
					CancelInvoke();
				}
			}
			
			if(!ignoreMovementAI)
			{
				// While enemies may not track, the path agent is switched off so the ship stops
				// pursuing.
				if(!CombatController.combatcontroller.CanEnemyTrack()) {
					if(aiAgent.enabled)
					{
						aiAgent.enabled = false;
					}
				}
				else
				{
					if(!aiAgent.enabled)
					{
						aiAgent.enabled = true;
					}
					
					//send position to rigidbody at set rotation, always.
					
					if(this.usePrediction)
					{
						SetDestination(TrackTarget());
					}
					else
					{
					SetDestination(SetStaticShipObject.shipTransformCache.position);
					}
					
					rotationTarget = RotationTarget();
					
					// The blocking check only runs when the ship is nearly facing its target
					// rotation, otherwise strafeOk keeps its last value.
					if (Quaternion.Angle(transformCache.rotation, rotationTarget) <= blockCheckRotationWithinStart) {
						//check for any enemies obstructing
						//raycast
						float dist = Vector3.Distance(SetStaticShipObject.shipTransformCache.position, transformCache.position);
						// The ray length is capped at forwardCheckDistance, so only enemies
						// between the ship and the player within that distance cause a strafe.
						if(dist > forwardCheckDistance) {
							dist = forwardCheckDistance;
						}
						if(Physics.Raycast(transformCache.position, transformCache.forward, dist, enemyBlockLayer)) {
							strafeOk = true;
						}
						else {
							strafeOk = false;
						}
					}
				}
			}
			
			if(!movementMeshesEnabled && !isDead)
			{
				EnableMovementMeshes();
			}
			
			if(!isDead)
			{
				SetMovementAnimationSpeed();
			}
			else
			{
				// Once dead, the glow particles are switched off.
				if(glowParticleSystem && glowParticleSystem.activeInHierarchy)
				{
					glowParticleSystem.SetActive(false);
				}
			}
		}
	}
	
	/// <summary>
	/// Sideways push using the level-wide strafe sign, applied only before the charge and while
	/// tracking is allowed.
	/// </summary>
	void FixedUpdate () {	
		if(CombatController.combatcontroller.CanEnemyTrack() && strafeOk && !speedSet) {
			rb.AddForce(transformCache.right * LevelController.levelcontroller.enemyStrafeDirection * strafeForce);
		}
	}
}
