/*
 * An enemy that moves toward the player ship, then stops and turns to face it when within firing
 * range with no blocking layer in the way, and fires a beam through animator triggers. While
 * firing it keeps turning at maxLookAtRotationFiring and, after damageStartTime, raycasts forward
 * each frame, gathering damage until at least one whole point can be deducted; firing stops after
 * firingTime. When not firing it checks flee first, then either holds position to aim or moves
 * through the path agent. The two beam effect methods emit effects at beamEffectTransform.
 */
using UnityEngine;
using Pathfinding;

public class IonFrigate : BaseEnemy {
	
	AIPath aiscript;
	
	public float followDistance;
	
	/// <summary>
	/// True only on frames when the frigate is in range, has line of sight and is facing within
	/// rotationEpsilon; FireProjectile needs it.
	/// </summary>
	public bool isInRange;
	
	public ParticleSystem fireEffect;
	
	[Header("Ion Cannon Weapon")]
	public Animator ionAnimator;
	
	public float damage;
	
	/// <summary>
	/// True from a shot until firingTimer passes firingTime; while set, Update only aims and
	/// applies beam damage.
	/// </summary>
	public bool firing;
	
	public float damageDistance;
	public float firingTime;
	float firingTimer;
	/// <summary>
	/// Seconds into a shot before the beam starts dealing damage.
	/// </summary>
	public float damageStartTime;
	
	public LayerMask playerLayer;
	
	public string hitEffectTag;
	protected EffectsItem hitEffect;
	public int hitEffectEmit;
	
	/// <summary>
	/// Turn rate in degrees per second while firing, scaled by deltaTime, unlike the per-frame step
	/// used while aiming.
	/// </summary>
	public float maxLookAtRotationFiring;
	
	public string beamChargeEffectTag;
	protected EffectsItem beamChargeEffect;
	public string beamFireEffectTag;
	protected EffectsItem beamFireEffect;
	public Transform beamEffectTransform;
	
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
	/// Holds fractional beam damage between frames until it passes one point.
	/// </summary>
	float damageCache;
	
	Transform firePos;
	
	/// <summary>
	/// The health bar shows remaining health as a fraction of startHealth times healthMultiplier.
	/// </summary>
	public override void DoDamage(BaseProjectile proj, float damage, DamageType typeOfDamage) {
		health -= damage * DamageMultiplier((int)typeOfDamage);
		if(ChallengeController.instance != null && ChallengeController.instance.insideChallenge)
		{
			ChallengeController.instance.UpdateStat(ChallengeController.ChallengeStatType.DamageDealt,damage*DamageMultiplier((int)typeOfDamage));	
		}
		if(healthBar != null) {
			healthBar.UpdateSlider(health / (startHealth * healthMultiplier));
		}
	}
	
	/// <summary>
	/// The Clear trigger and timer reset stop a beam left over from a previous life.
	/// </summary>
	public override void OnEnable () {
		isInRange = false;
		ionAnimator.SetTrigger("Clear");
		firingTimer = 0;
		base.OnEnable();
		
		ResetAI();
	}
	
	/// <summary>
	/// Example: amount 0.5 halves agent speed and turn rate; rescheduling the undo makes a fresh
	/// hit extend the slow.
	/// </summary>
	public override void ApplyTemporalField(float time, float amount) {
		if(canBeSlowed) {
			temporalAdjustment = amount;
			isSlowed = true;
			
			if(GetComponent<AIPathAgent>() != null) {
				GetComponent<AIPathAgent>().speed = originalSpeed * temporalAdjustment;
			}
			maxLookAtRotationDelta = originalMaxLookAtRotationDelta * temporalAdjustment;
			CancelInvoke("UndoTemporalField"); //just in case we have been hit beforehand
			Invoke("UndoTemporalField", time);
		}
	}
	
	
		    
	public override void UndoTemporalField() {
		CancelInvoke("UndoTemporalField");
		isSlowed = false;
		
		if(GetComponent<AIPathAgent>() != null) {
			GetComponent<AIPathAgent>().speed = originalSpeed;
		}
		maxLookAtRotationDelta = originalMaxLookAtRotationDelta;
	}
	
	public override void Start () {
		base.Start();
		// The lookups are skipped only for null tags; Update's beam hit emits on hitEffect without
		// a null check.
		if(hitEffectTag != null)
		{
			hitEffect = EffectsController.effectscontroller.GetParticleByID(hitEffectTag);
		}
		if(beamChargeEffectTag != null) {
			beamChargeEffect = EffectsController.effectscontroller.GetParticleByID(beamChargeEffectTag);
		}
		if(beamFireEffectTag != null) {
			beamFireEffect = EffectsController.effectscontroller.GetParticleByID(beamFireEffectTag);
		}
	}
	
	/// <summary>
	/// Ensures the path agent has a target transform; ships that ignore movement AI or are props
	/// register at once and skip spawning.
	/// </summary>
	void Awake () {
		base.Awake();
		rb = gameObject.GetComponent<Rigidbody>();
		
		if(fireSound != null) {
			fireSound.Stop();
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
	
	void EnableThis () {
		gameObject.SetActive(true);
	}
	
	void ResetAI() {
		hasFleed = false;
		isFleeing = false;
		
		sqrFleeDistance = Mathf.Pow(fleeDistance, 2);
		sqrFiringRange = Mathf.Pow(firingRange, 2);
	}
	
	public override void Update () {
		
		base.Update();
		
		if(!isSpawning) {
			
			if(firing && !isDead) {
				if(CombatController.combatcontroller.CanEnemyTrack()) {
					rotationTarget = RotationTarget();
							
					// Turning keeps the beam on the player during a shot, limited to
					// maxLookAtRotationFiring degrees per second.
					if(Quaternion.Angle(transform.rotation, rotationTarget) > rotationEpsilon && CombatController.combatcontroller.CanEnemyTrack()) {
						rb.rotation = Quaternion.RotateTowards(rb.rotation, rotationTarget, maxLookAtRotationFiring * Time.deltaTime);
					}
				}
				//fire effect and damage here
				firingTimer += Time.deltaTime;
				// Once firingTimer passes firingTime the shot ends and the next frame returns to
				// approach and aim logic.
				if(firingTimer > firingTime) {
					firing = false;
				}
				else {
					//raycast at damage distance
					RaycastHit hit;
					if(damageStartTime < firingTimer) {
						if(Physics.Raycast(transformCache.position, transformCache.forward, out hit, damageDistance, playerLayer)) {
							hitEffect.Emit(hit.point,transformCache.forward,hitEffectEmit, true);
							// Example: damage 30, deltaTime 0.02 and multiplier 1 add 0.6 per
							// frame; after two frames 1.2 deducts 1 and the cache resets to 0,
							// dropping the 0.2.
							damageCache += damage * Time.deltaTime * damageMultiplier;
							
							if (damageCache > 1.0f)
							{
								CombatController.combatcontroller.deductHealth((int)damageCache, hit.point);
								damageCache = 0;
							}
							
						}
					}
				}
			}
			else {
				// Cleared every frame when not firing, so a shot needs the aim condition to hold
				// on the same frame.
				isInRange = false;
				CheckFlee();
				
				if(isFleeing) {
					Flee();
				}
				else {
					
					rayCache.origin = transformCache.position;
					// The line-of-sight ray points at the player but is cast for firingRange, so
					// blockers beyond the player also count.
					rayCache.direction = SetStaticShipObject.shipTransformCache.position - transformCache.position;
					//if within firing range
					if ((transformCache.position - SetStaticShipObject.shipTransformCache.position).sqrMagnitude < sqrFiringRange &&
								!Physics.Raycast(rayCache,firingRange, blockingLayer))
					{
						// The agent is turned off while aiming so the frigate holds position.
						if (aiAgent.enabled)
						{
							aiAgent.enabled = false;
						}
						rotationTarget = RotationTarget();
						
						if(Quaternion.Angle(transform.rotation, rotationTarget) > rotationEpsilon && CombatController.combatcontroller.CanEnemyTrack()) {
							// Aiming turns by maxLookAtRotationDelta each frame, with no deltaTime
							// scaling.
							rb.rotation = Quaternion.RotateTowards(rb.rotation, rotationTarget, maxLookAtRotationDelta);
							
						} else {
							// In range only once the rotation is within rotationEpsilon of the
							// target.
							isInRange = true;
						}
					}
					//if not . . . 
					else {
						if(!aiAgent.enabled)
						{
							aiAgent.enabled = true;
						}
						if(this.usePrediction)
						{
							SetDestination(TrackTarget());
						}
						else
						{
							SetDestination(SetStaticShipObject.shipTransformCache.position);
						}
					}
				}
				if(!isDead) {
					
					// A shot needs the shot timer to have passed timeBetweenShots, no beam already
					// running, and the frigate facing the player.
					if(shotTimer > timeBetweenShots && !firing && isInRange) { //only fire if we're looking at the player
						FireProjectile();
					}
					
					SetMovementAnimationSpeed();
					
					ionAnimator.SetTrigger("Clear");
				}
				else {
					ionAnimator.SetTrigger("Clear");
				}
			}
		}
	}
	
	void fireBeamChargeEffect() {
		if(beamChargeEffect)
		{
			beamChargeEffect.Emit(beamEffectTransform.position,beamEffectTransform.forward,1,true);
		}
	}
	
	void fireBeamFireEffect() {
		if(beamFireEffect)
		{
			beamFireEffect.Emit(beamEffectTransform.position,beamEffectTransform.forward,1,true);
		}
	}
	
	void FireProjectile() {
		// Checks again that enemies may fire; on success it resets both timers, triggers the fire
		// animation, and plays the sound with random pitch and volume.
		if(CombatController.combatcontroller.CanEnemyFire() && !IsDead() && isInRange) {
			
			firingTimer = 0;
			
			ionAnimator.SetTrigger("Fire");
			
			if(fireSound != null) {
				fireSound.pitch = UnityEngine.Random.Range(pitchRangeMin, pitchRangeMax);
				fireSound.volume = UnityEngine.Random.Range(volumeRangeMin, volumeRangeMax);
				fireSound.Play();
			}
			
			shotTimer = 0;
			firing = true;
		}
	}
}
