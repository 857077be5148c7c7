using UnityEngine;
using System.Collections.Generic;

public class YamaEndless : BossBase {
	public bool startAttack;
	public float speed;			//the boss awakens when it is able to move
	public float rotationSpeed;		//the rate at which the boss will turn towards the player
	public float strafeForce;		//when between a distance and angle, the boss will try to outmaneuver the player by performing this action
	public float strafeCutOff = 0.5f;		//when the boss has passed this percentage mark the boss will no longer randomly perform certain tasks
	public ParticleSystem sparks, fire;	//when the boss is close to death, it will generate certain effects and effects status
	public float startSparks = 0.4f,
	startFire = 0.15f;
	new Transform aiTarget;		//we need this to obtain the transform of the player when we are calculating our distance
	public Transform deathEffectEmitPosition;
	public string[] effectsToUse;		//A collection of effect strings, which we will then use to create an effect inside the Dictionary collection

	public Dictionary<string, EffectsItem> effectList;		//A collection of effects

	//Anger flair
	bool angry;
	public float angryMovementSpeed, angryRotationSpeed;

	//Our custom flair for splitting the health bar into quarters upon reaching the anger state
	[Header("Hulk SMASH")]
	public float damageToTakeOnAnger = 0.15f;

	public string objectiveSliderName = "Yama, God of Death";

	//boss state variables
	bool deathSequence;				//when the boss is triggered for death this will enable for true
	ObjectiveSlider objs;			//the slider for the scenario
	float healthPercentage;			//used to check what's going on with our health indicator
	bool hasDeathRoll;				//this will disable rolling

	public override void DoDamage(BaseProjectile proj, float damage, DamageType typeOfDamage){
		if (proj != null && !proj.fullDamageBoss){
			health -= proj.bossDamage;
			if (ChallengeController.instance != null && ChallengeController.instance.insideChallenge){
				ChallengeController.instance.UpdateStat(ChallengeController.ChallengeStatType.DamageDealt, proj.bossDamage);
			}
		}else if (angry){
			health -= damage * damageToTakeOnAnger;
			if (ChallengeController.instance != null && ChallengeController.instance.insideChallenge){
				ChallengeController.instance.UpdateStat(ChallengeController.ChallengeStatType.DamageDealt, damage * damageToTakeOnAnger);
			}
		}else{
			health -= damage;
			if (ChallengeController.instance != null && ChallengeController.instance.insideChallenge){
				ChallengeController.instance.UpdateStat(ChallengeController.ChallengeStatType.DamageDealt, damage);
			}
		}

		if (health <= 0){
			isDead = true;
		}

		//update our health bar
		if (healthBar != null){
			healthBar.UpdateSlider(health / (startHealth * healthMultiplier));
		}
	}

	void Start () {
		base.Start();

		//set up our internals
		aiTarget = aiAgent.target.transform;		//aiAgent is set by base but we don't have access to it yet

		effectList = new Dictionary<string, EffectsItem>();

		//create multiple dictionary entries based on how many effects we are using
		for (int i = 0; i < effectsToUse.Length; i++){
			if (effectsToUse[i] != string.Empty){		//if we're not setting an empty value
				if (EffectsController.effectscontroller.GetParticleByID(effectsToUse[i]) != null){	//check that it's a valid ID
					effectList.Add(effectsToUse[i], EffectsController.effectscontroller.GetParticleByID(effectsToUse[i]));
				}
			}
		}
	}

	void Update () {
		if (deathSequence){				//if the death sequence has started, do not run this code
			return;						//any extra calls will cause the boss to end death action
		}

		if (!startAttack){
				startAttack = true;

				aiAgent.canMove = true;	//the boss has awoken
				aiAgent.canSearch = true;
		}

		if (startAttack){		//now, check if the attack has started
			if (!objs){		//first, get a health bar
				objs = GuiController.report.GetFreeObjectiveSlider();
				objs.SetObjectiveName(objectiveSliderName);
			}else{
				objs.ReportPercentage(health / (startHealth * healthMultiplier));	//update our status in realtime now
			}

			//look at the boss (base class functionality)
			base.Update();

			if (messages.Contains(BossWeaponMessage.Angry)){
				angry = true;
				aiAgent.speed = angryMovementSpeed;
				aiAgent.turningSpeed = angryRotationSpeed;
			}

			if (!isDead) {		//do all of our cheeky nonsense
				//check for special settings
				//blocking
				if (blocking){
					aiAgent.speed = speed * blocking.movementSpeed;
					aiAgent.turningSpeed = rotationSpeed * blocking.rotationSpeed;
				}else if (bwcache){//regen out of strafe
					aiAgent.speed = speed * bwcache.movementSpeed;
					aiAgent.turningSpeed = rotationSpeed * bwcache.rotationSpeed;
				}else{//normal
					aiAgent.speed = speed;
					aiAgent.turningSpeed = rotationSpeed;
				}

				//if in main menu, stop moving
				if (ShipController.control.isMainMenu == true){
					aiAgent.speed = 0;
					aiAgent.turningSpeed = 0;
				}

				//calculate our health ratio
				healthPercentage = health / startHealth;

				if (healthPercentage < startSparks && !(sparks.isPlaying)){
					sparks.Play();
				}

				if (healthPercentage < startFire && !(fire.isPlaying)){
					fire.Play();
				}

			}else{		//we are going down
				//first, delete our objective
				if (objs){
					GuiController.report.ReturnObjectiveSlider(objs);
				}

				for (int i = 0; i < movementMeshes.Length; i++){
					movementMeshes[i].SetActive(false);
				}

				aiAgent.canMove = false;
				aiAgent.canSearch = false;

				if (!deathSequence){
						deathSequence = true;
						if (deathEffect != null){
							deathEffect.Emit(transformCache.position, transformCache.forward, 1, true);
						}

						if (EndlessController.instance != null &&
							EndlessController.instance.insideEndless == true)
						{
							EndlessController.instance.lastKilledLocation = transformCache.position;
						}
						
						YamaFinish();		//close the boss straight away
				}
			}
		}
	}

	//Animation events
	public void StartEffect(string effectstring){
		if (effectList.ContainsKey(effectstring)){
			effectList[effectstring].Emit(deathEffectEmitPosition.position, deathEffectEmitPosition.forward, 1, true);
		}
	}

	public void YamaFinish(){
		DropResources();
		DisableMeshes();
		DisableMovementMeshes();
		DisableDamageEffects();
		BlowUpTurrets();
		if (icon != null) {
			icon.SetActive (false);
		}

		if (collider != null){
			collider.enabled = false;
		}
	}

	void DisableDamageEffects(){
		sparks.Stop ();
		fire.Stop ();
	}

	void OnDisable(){
		if (objs) {		//make sure if for any reason this boss is destroyed any HUD elements are removed
			GuiController.report.ReturnObjectiveSlider (objs);
		}
	}
}
