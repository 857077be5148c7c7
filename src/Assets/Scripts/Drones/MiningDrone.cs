/*
 * Runs a mining drone that finds asteroids, steers to them and draws a laser while lined up. Each
 * frame it first decides whether it may work; recharging, being too far from the ship, or enemies
 * being unable to fire all stop the shot. It then either chases an out-of-range asteroid, or, if
 * in range and facing it, hands the asteroid to its MiningDroneTurret through setRoid and drives
 * the beam, sound and effects. While it is not both firing and weapon-active, the visuals and
 * sound wind down, and a timed scan picks the nearest collider on roidLayer as the next target.
 * SetMiningDroidTurret must run before Update, because mt is used without a null check.
 */
using UnityEngine;

public class MiningDrone : BaseDrone
{
	protected Vector3 target;
	public float activationAngle = 5;
	public float minimumDistance = 4;
	protected bool isActivelyFiring = false;
	public bool IsActivelyFiring
	{
		get
		{
			return isActivelyFiring;
		}
	}

	/// <summary>
	/// Idle means not firing, whether or not the drone is moving.
	/// </summary>
	public override bool IsIdle()
	{
		return !isActivelyFiring;
	}

	public GameObject turret;
	public Transform pivotPoint;
	public Animator turretAnimator;
	public string fireAnimationString;
	public LayerMask roidLayer;
	public LineRenderer laserLineRenderer;
	protected ParticleSystem[] particles;
	protected GameObject sparkEmitter;
	protected MiningLaserSpark mls;
	protected ParticleSystem sparkParts;
	public Asteroid attacking;
	protected MiningDroneTurret mt;

	public Transform firingPoint;
	public Vector3 hitPoint;
	[Header("Look and Feel")]
	[Tooltip("The width of the beam at the start of zappin.")]
	public float startWidth;
	[Tooltip("The width of the beam at the end of zappin.")]
	public float endWidth;
	[Tooltip("The color of the beam at the start of zappin, turret side.")]
	public Color turretStartColor;
	[Tooltip("The color of the beam at the end of zappin, turret side.")]
	public Color turretEndColor;
	[Tooltip("The color of the beam at the start of zappin, target side.")]
	public Color targetStartColor;
	[Tooltip("The color of the beam at the end of zappin, target side.")]
	public Color targetEndColor;
	public string muzzleEffectTag;
	protected EffectsItem muzzleEffect;
	public float muzzleEffectEmitWait;
	public Transform muzzleEffectLocation;
	protected float muzzleEffectEmitWaitTimer;
	public string hitEffectTag;
	protected EffectsItem hitEffect;
	public float hitEffectEmitWait;
	protected float hitEffectEmitWaitTimer;
	public AudioSource miningSound;
	public AudioClip clipToPlay;
	public AudioClip defaultClip;
	public AudioClip defaultClipScrap;
	public float audioTime;
	protected float audioTimer;
	protected float audioVolume;
	protected float timeToFade;
	protected float currentWidth;
	protected Color currentTurretColor;
	protected Color currentTargetColor;

	[Header("Mining Drone Stuff")]
	public float stopDistanceFromAsteroid;

	protected int fireAnimationStringHash;

	private Collider[] cols;
	private Collider nearest;
	private int curframe = 0;

	private int checkRoidRegister = 5;

	private Vector3 targetDir;

	private bool weaponActive = false;

	private float roidCheckTimer;
	/// <summary>
	/// Nearest-asteroid scans run at most once per 0.15 s rather than every frame.
	/// </summary>
	private float roidCheckTime = 0.15f;
	private Vector3 attackingCache;

	// Use this for initialization
	new void Start () 
	{
		base.Start();
		// The inspector volume becomes the full level: playback restores it, and the fade-out
		// lerps down from it.
		audioVolume = miningSound.volume;
		// Includes inactive children, so particle systems that start disabled are still played and
		// stopped with the beam.
		particles = GetComponentsInChildren<ParticleSystem>(true);
		if (muzzleEffectTag != string.Empty)
		{
			muzzleEffect = EffectsController.effectscontroller.GetParticleByID(muzzleEffectTag);
		}
		if (hitEffectTag != string.Empty)
		{
			hitEffect = EffectsController.effectscontroller.GetParticleByID(hitEffectTag);
		}
		attacking = null;
		fireAnimationStringHash = Animator.StringToHash(fireAnimationString);
		timeToFade = 0f;
		currentWidth = startWidth;
		currentTurretColor = turretStartColor;
		currentTargetColor = targetStartColor;
	}

	public void SetMiningDroidTurret(MiningDroneTurret droneturret)
	{
		mt = droneturret;
	}



	// Update is called once per frame
	void Update ()
	{


		base.Update();




		if (unitTooFarFromShip || isRecharging)
		{
			isActivelyFiring = false;
		}




		nearest = null;

		// A negative speed is the back-away move used when too close. It is made positive at the
		// start of each frame, before any reversal below.
		if(aiAgent.speed < 0)
		{
			aiAgent.speed *= -1;
		}

		if (!CombatController.combatcontroller.CanEnemyFire())
		{
			weaponActive = false;
			mt.clearTarget();
		}


		// When out of range while firing, the drone steers to the asteroid with a stop distance
		// one unit inside Range, and the turret's target is dropped.
		if (attacking != null && Vector3.Distance(attacking.transformcache.position, this.transformcache.position) > Range && isActivelyFiring)
		{
			aiAgent.target.position = attacking.transformcache.position;
			aiAgent.endReachedDistance = Range - 1;
			mt.clearTarget();
			if (attacking == null)
			{
				isActivelyFiring = false;
				mt.clearTarget();
			}
			weaponActive = false;
		}
		else if (isActivelyFiring && !unitTooFarFromShip && !isRecharging && CombatController.combatcontroller.CanEnemyFire())
		{
			if (attacking != null)
			{
				
				attackingCache = attacking.transformcache.position;
				// The asteroid's height is zeroed before the offset from the parent is taken.
				attackingCache.y = 0;
				targetDir = (attackingCache) - (this.transformcache.parent.transform.position);
				// If closer than minimumDistance, speed is flipped negative so the agent backs
				// off. The flip is undone next frame and re-applied while the drone is still too
				// close.
				if (targetDir.magnitude < minimumDistance)
				{
				
					aiAgent.endReachedDistance = 0.5f;
					if (aiAgent.speed > 0)
					{
						aiAgent.speed *= -1;
					}
				}
				else
				{

				
					aiAgent.target.position = attackingCache;
					aiAgent.endReachedDistance = Range - 1;

				
				}







				targetDir = targetDir.normalized;


				// For unit vectors the dot product is the cosine of the angle between them.
				// Clamping to 0.99 before Acos keeps the result at or above acos(0.99), about 8.1
				// degrees.
				float dirAngle = Vector3.Dot(targetDir, transformcache.forward);
				if (dirAngle > 0.99f)
				{
					dirAngle = 0.99f;

				}
				float angle = Mathf.Acos(dirAngle) * Mathf.Rad2Deg;

				// When lined up, the drone stops avoidance and spin and passes the asteroid to the
				// turret. setRoid ignores calls less than 0.2 s after its last accepted one.
				if (angle < activationAngle)
				{
					aiAgent.avoidAsteroids = false;
					aiAgent.rigid.angularVelocity = Vector3.zero;
					mt.setRoid(attacking);
					// Scrap asteroids use their own clip. The clip is only assigned when it
					// differs from the current one.
					if (!attacking.isScrapRoid)
					{
						if (miningSound.clip != defaultClip)
						{
							miningSound.clip = defaultClip;
						}
					}
					else
					{
						if (miningSound.clip != defaultClipScrap)
						{
							miningSound.clip = defaultClipScrap;
						}
					}

					weaponActive = true;

					// Restarts at full volume if the sound is silent or still fading from an
					// earlier wind-down, and resets the fade timer.
					if (!miningSound.isPlaying || miningSound.volume < audioVolume)
					{ 
						audioTimer = 0f;
						miningSound.Play();
						miningSound.volume = audioVolume;
					}

					if (!laserLineRenderer.enabled)
					{
						laserLineRenderer.enabled = true;
						foreach (ParticleSystem particle in particles)
						{
							particle.Play();
						}
					}
					pivotPoint.transform.LookAt(attacking.transformcache.position, base.transform.up);


					Vector3 forward = attacking.transformcache.position - turret.transform.position;
					RaycastHit rayHit;


					// Casts from the line renderer toward the asteroid's centre, limited to Range
					// on roidLayer. A miss ends firing, and the wind-down below then runs on this
					// same frame.
					if (Physics.Raycast(laserLineRenderer.transform.position, forward, out rayHit, Range, roidLayer))
					{
						laserLineRenderer.SetPosition(0, firingPoint.position);
						laserLineRenderer.SetPosition(1, rayHit.point);
						hitPoint = rayHit.point;
					}
					else
					{
						isActivelyFiring = false;
					}
				
				

					if (muzzleEffect)
					{
						// Each effect emits at most once per wait interval: its timer counts up
						// each frame and resets on emit.
						if (muzzleEffectEmitWaitTimer > muzzleEffectEmitWait)
						{
							muzzleEffect.Emit(muzzleEffectLocation.position, firingPoint.forward);
							muzzleEffectEmitWaitTimer = 0;
						}
						else
						{
							muzzleEffectEmitWaitTimer += Time.deltaTime;
						}
					}
				
					if (hitEffect)
					{
						if (hitEffectEmitWaitTimer > hitEffectEmitWait)
						{
							hitEffect.EmitFromPointLookAtTransform(rayHit.point, transform);
							hitEffectEmitWaitTimer = 0;
						}
						else
						{
							hitEffectEmitWaitTimer += Time.deltaTime;
						}
					}

					// This class only ever sets timeToFade to 0, so these lerps apply only if it
					// is made positive elsewhere. A value of 0 to 1 maps the start values to the
					// end values.
					if (timeToFade > 0)
					{
						
						currentWidth = Mathf.Lerp(startWidth, endWidth, timeToFade);
						laserLineRenderer.startWidth = currentWidth;
						laserLineRenderer.endWidth = currentWidth;
						



						currentTurretColor = Color.Lerp(turretStartColor, turretEndColor, timeToFade);
						currentTargetColor = Color.Lerp(targetStartColor, targetEndColor, timeToFade);

				

						laserLineRenderer.startColor = currentTurretColor;
						laserLineRenderer.endColor = currentTargetColor;
					}
				}
				else
				{
					// When not lined up, the turret target is kept clear and the drone turns in
					// place toward the asteroid without avoidance.
					weaponActive = false;
					mt.clearTarget();
					aiAgent.avoidAsteroids = false;

					aiAgent.RotateTowards(targetDir);
				}
			}
			else
			{
				// While firing with no asteroid, the drone returns to avoidance and stops firing.
				aiAgent.avoidAsteroids = true;
				isActivelyFiring = false;
				mt.clearTarget();
			}
		}
			//Something happened to roid other than this laser beam, blast me.
			if (!isActivelyFiring || !weaponActive || (attacking != null && attacking.isdead))
			{
			aiAgent.avoidAsteroids = true;
			// A non-null target is dropped only when firing has stopped, so a drone that is merely
			// misaligned or out of range keeps its asteroid.
			if (attacking != null && !isActivelyFiring)
			{
				mt.clearTarget();
				attacking = null;
			}
			else if(!isActivelyFiring)
			{
				// With no target and not firing, the drone returns to the idle position the turret
				// handed over.
				aiAgent.target.position = droneIdlePosition.position;
				aiAgent.endReachedDistance = 1;
			}

		 		if (laserLineRenderer.enabled)
				{
					laserLineRenderer.enabled = false;
				}
			
			
			
			
			
			
				for (int i = 0; i < particles.Length; i++)
				{
					if (particles[i].isEmitting)
					{
						particles[i].Stop();
					}
				}
				
				
				
				// Volume falls linearly from audioVolume to 0 over audioTime, then the sound
				// stops. For example, with audioTime 0.5 the volume is at half after 0.25 s.
				if (miningSound.isPlaying)
				{
					audioTimer += Time.deltaTime;
					miningSound.volume = Mathf.Lerp(audioVolume, 0, audioTimer / audioTime);
					if (audioTimer > audioTime)
					{
						miningSound.Stop();
					}
				}
				// Resets beam width and colours to their start values, so the next shot begins
				// from the start look.
				timeToFade = 0f;
				currentWidth = startWidth;
				currentTurretColor = turretStartColor;
				currentTargetColor = targetStartColor;
				laserLineRenderer.startWidth = currentWidth;
				laserLineRenderer.endWidth = currentWidth;
				laserLineRenderer.startColor = currentTurretColor;
				laserLineRenderer.endColor = currentTargetColor;

			// Scans only while free to work and not firing, or when the current asteroid has died.
			if ((!unitTooFarFromShip && !isRecharging && !isActivelyFiring) || (attacking != null && attacking.isdead))
			{ 


				roidCheckTimer += Time.deltaTime;
				if (roidCheckTimer > roidCheckTime)
				{
					roidCheckTimer = 0f;
					cols = Physics.OverlapSphere(this.transformcache.position, this.detectionRange * CombatController.combatcontroller.DroneSeekBonus(), roidLayer);


					float tempDist;
					float minimumDist = 0;
					// A single hit is taken as is. Otherwise the first collider sets the minimum
					// and each closer one replaces it, measured by transform position rather than
					// closest surface point. With no hits, nearest stays null and nothing changes.
					if (cols.Length == 1)
					{
						nearest = cols[0];
					}
					else
					{
						for (int i = 0; i < cols.Length; i++)
						{
							if (nearest == null)
							{
								nearest = cols[i];
								minimumDist = Vector3.Distance(cols[i].transform.position, this.transformcache.position);
							}
							else
							{
								tempDist = Vector3.Distance(cols[i].transform.position, this.transformcache.position);
								if (minimumDist > tempDist)
								{
									nearest = cols[i];
									minimumDist = tempDist;
								}
							}
						
						}
					}


					if (nearest != null)
					{
						isActivelyFiring = true;
						// The collider may sit on a child object, so if the collider's own object
						// has no Asteroid the root's is used. If neither has one, isActivelyFiring
						// is still true, and the firing branch clears it on the next frame.
						attacking = nearest.GetComponent<Asteroid>();
						
						if (attacking == null)
						{
							attacking = nearest.transform.root.GetComponent<Asteroid>();
						}
					}
				}
			}

		}
	}
}
