/*
 * Runs a beam-weapon drone. The turret turns toward the current target at a rate capped per
 * second, and then a timed beam fires. When ReadyToFire allows and no beam is active, a shot
 * starts by playing the charge sound, showing the beam and resetting both timers. Later frames
 * grow the beam's x scale to endLength over fullLengthTime. For FireTime seconds the drone also
 * sphere-casts from the current firing point and damages every Enemy-tagged collider it hits.
 * Range buffs rescale the firing range, beam range and beam length together from originals
 * captured at start.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class IonDrone : CombatDrone
{
	[Header("Ion beam bits")]
	public float ionRange;
	private float ionRangeOriginal;
	private bool continuousFire = false;
	
	public string ionHitEffectTag;
	protected EffectsItem ionHitEffect;
	
	//Sounds in the ion beam have dropped into their own little region, now cannon goes pew pew
	[Header("Sound Effect Settings")]
	public AudioSource ionChargeSound; //maybe rename this... looking at it later, it's the charging-up part of the firing sound
	public AudioSource ionFireLoop;
	public AudioSource ionStopSound;
	
	public Transform ionLine;
	public MeshRenderer ionLineMesh;
	public GameObject ionBeamMuzzle;
	public float startLength;
	public float endLength;
	private float endLengthOriginal;
	public float fullLengthTime;
	public float rotationSpeed;
	public float maxAnglePerSecond;
	
	private float fullLengthTimer;
	
	public float FireTime;
	public float damagePerSecond;
	public float hitRadius;
	
	private float FireTimer;
	private bool firing = false;
	
	private int fireAnimationStringHash;
	
	private Quaternion cacheRotation;
	
	private BaseEnemy be;
	private Collider col;
	private float damage;
	private Ray ray;
	private RaycastHit[] hits;
	private RaycastHit rch;
	
	private Vector3 targetDirection;
	private Vector3 currentForward;
	private Vector3 newForward;

	private Quaternion rot;

	void Start ()
	{
		base.Start();
		FireTimer = 0f; //need to init these
		fullLengthTimer = 0f;
		
		// CheckDroneBuff multiplies these saved originals rather than the current values, so
		// repeated buff checks do not compound.
		ionRangeOriginal = ionRange;
		endLengthOriginal = endLength;
		
		
		// A null tag leaves ionHitEffect unset, and EmitEffectsAtPosition then skips hit effects.
		if (ionHitEffectTag != null)
		{
			ionHitEffect = EffectsController.effectscontroller.GetParticleByID(ionHitEffectTag);
		}
	}
	
	public override void CheckDroneBuff()
	{
		// Values are recomputed only when the product differs from the current firingRange. For
		// example, bonusRange 1 with an original range of 20 and a bonus of 1.5 gives 30, and
		// ionRange and endLength scale by the same 1.5.
		if (canBeRangeBuffed == true && firingRange != (bonusRange*firingRangeOriginal*(CombatController.combatcontroller.DroneRangeBonus())))
		{
			firingRange = bonusRange*firingRangeOriginal*(CombatController.combatcontroller.DroneRangeBonus());
			ionRange = bonusRange * ionRangeOriginal * (CombatController.combatcontroller.DroneRangeBonus());
			endLength = bonusRange * endLengthOriginal * (CombatController.combatcontroller.DroneRangeBonus());
		}
	}
	
	void Update()
	{
		base.Update ();

		if (ReadyToFire() && turret.curTarget != null)
		{
			targetDirection = (turret.curTarget.transformCache.position - turret.cacheTransform.position).normalized;
			currentForward = turret.cacheTransform.forward;

			// Slerp covers a fraction deltaTime*rotationSpeed of the gap, and the clamp below caps
			// that step. For example, maxAnglePerSecond 90 at 0.02 s allows 1.8 degrees, so a 6
			// degree step is cut to 1.8/6 = 0.3 of itself.
			newForward = Vector3.Slerp(currentForward, targetDirection, Time.deltaTime * rotationSpeed);

			float angle = Vector3.Angle(currentForward, newForward);
			float maxAngle = maxAnglePerSecond * Time.deltaTime;
			if (angle > maxAngle)
			{
				newForward = Vector3.Slerp(currentForward, newForward, maxAngle / angle);
			}

			turret.transform.forward = newForward;

			// clamp Y rotation
			rot = transform.rotation;
			// Replaces the turret rotation with only the yaw of this drone's own transform,
			// dropping pitch and roll.
			rot = Quaternion.Euler(new Vector3(0, rot.eulerAngles.y, 0));
			turret.transform.rotation = rot;
		}


		//--------------------------
		// FIRING
		//--------------------------
		if (firing == true)
		{
			
			// Length uses the timer value from before this frame's increment. For example, 0.25 of
			// a 0.5 s fullLengthTime with endLength 10 gives a beam 5 long.
			float length = endLength * (fullLengthTimer/fullLengthTime);

			//update the ion line
			if (fullLengthTimer < fullLengthTime)
			{
				fullLengthTimer += Time.deltaTime;
				ionLine.transform.localScale = new Vector3(length, ionLine.transform.localScale.y, 1f);
				// The fire loop starts once, on the frame the timer passes fullLengthTime, and is
				// delayed by 0.9 s.
				if(fullLengthTimer > fullLengthTime)
				{
					ionFireLoop.pitch = Random.Range(pitchRangeMin, pitchRangeMax);
					ionFireLoop.volume = Random.Range(volumeRangeMin, volumeRangeMax);
					ionFireLoop.PlayDelayed(0.9f);
				}
			}
			else//must be lockedin
			{
				Vector3 currentScale = ionLine.transform.localScale;
				// Snaps the beam to full length, which also picks up a range buff that changed
				// endLength mid-shot.
				if (currentScale.x != endLength)
				{
					ionLine.transform.localScale = new Vector3(endLength, ionLine.transform.localScale.y, 1f);
				}
			}



			//tick down the fire timer
			if(FireTimer < FireTime)
			{
				FireTimer += Time.deltaTime;
				//shut off the ion beam
				if(FireTimer > FireTime)
				{
					firing = false;
					ionLineMesh.enabled = false;
					ionBeamMuzzle.SetActive(false);
					ionFireLoop.Stop();
					ionStopSound.pitch = Random.Range(pitchRangeMin, pitchRangeMax);
					ionStopSound.volume = Random.Range(volumeRangeMin, volumeRangeMax);
					ionStopSound.Play();



					continuousFire = false;
				}
			}
			
			
			//fire this blastcannon at will
			if(firing)
			{
				ray = new Ray(firingPoints[firingPointIndex].position, firingPoints[firingPointIndex].forward);
				hits = Physics.SphereCastAll(ray, hitRadius, ionRange*bonusRange);
				
				//kill everything we hit
				damage = damagePerSecond * Time.deltaTime * bonusDamage;


				// Damage is applied per frame. An enemy that stays in the beam takes about
				// damagePerSecond*FireTime*bonusDamage over a full shot, and each hit also emits a
				// hit effect along the turret's forward axis.
				for (int i = 0; i < hits.Length; i++)
				{
					rch = hits[i];
					col = rch.collider;
					if (col.CompareTag("Enemy"))
					{
						
						be = col.GetComponent<BaseEnemy>();
						be.DoDamage(null, damage, DamageType.Heavy);


						EmitEffectsAtPosition(rch.point, turret.cacheTransform.forward);
					}

				}
			}
		}


		//--------------------------
		// CHECK FOR AND HURT ENEMIES
		//--------------------------
		//---
		//fire this blastcannon at will
		if (ReadyToFire() && !firing)
		{
			// Sets firing before resetting the timers, so growth and shot duration are counted
			// from the next frame.
			firing = true;
			continuousFire = true;
			

			incrementFiringPoint();
			incrementFiringTimer();

			// audio!
			
			ionChargeSound.pitch = Random.Range(pitchRangeMin, pitchRangeMax);
			ionChargeSound.volume = Random.Range(volumeRangeMin, volumeRangeMax);		
			ionChargeSound.Play ();
			
			ionLineMesh.enabled = true;
			ionBeamMuzzle.SetActive(true);

			ionLine.localScale = new Vector3(0, ionLine.localScale.y, 1f);
			fullLengthTimer = 0;
			FireTimer = 0f;
		}
		
		// Hides the beam mesh whenever no shot is active.
		if(!firing && ionLineMesh.enabled == true)
		{
			ionLineMesh.enabled = false;
		}
		
	}
	
	private void EmitEffectsAtPosition(Vector3 location, Vector3 direction)
	{
		if (ionHitEffect)
		{
			ionHitEffect.Emit(location, direction);
		}
	}
}
