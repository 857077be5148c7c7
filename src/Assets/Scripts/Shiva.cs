/*
 * Runs a boss enemy that each frame polls story flags, measures its angle and speed relative to
 * the player's ship, strafes, reports health to a GUI slider, steps damage effects with health,
 * and sets the path agent's speed. Start stores the inspector movement values so the timed boost
 * and reverse modes, each ended by Invoke, can restore them. Falling under 10% health sets the
 * critical-health flag, which a later check in Update turns into a one-time death stage that stops
 * movement and destroys the weapons. A separate teleport sequence marks the boss dead and heals it
 * in steps between random teleports around the ship.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class Shiva : BossBase
{
    public bool startAttack = false;
    public bool canAttack;
    public float speed;
    public float angrySpeed;
    public float reverseSpeed;
    public float boosterSpeed;
    public float rotationSpeed;
    public float angryRotationSpeed;
    public float strafeForce;
    /// <summary>
    /// Strafing starts only while the angle from Shiva's forward to the ship is under this many
    /// degrees; speeds above strafeSpeedCutOff end it so that the next strafe rolls a new side.
    /// </summary>
    public float strafeDegreesCutOff = 15.0f;
    public float strafeSpeedCutOff = 4.0f;
    /// <summary>
    /// True once a side has been chosen, and stays true until the speed check in Update clears it.
    /// </summary>
    bool strafing = false;
    bool strafeLeft = true;

    public bool boostersOn = false;

    ObjectiveSlider objs;

    public string objectiveSliderName = "Shiva, God of Beasts";
    Transform aiTarget;
    public float healthPercentage;
    int damageEffectCount;
    int remainingDamageEffectCount;

    bool angry = false;
    /// <summary>
    /// Assigned in Start; deployable turrets poll it and destroy themselves when it is null.
    /// </summary>
    public static Shiva instance = null;

    /// <summary>
    /// The cache fields hold the values seen in Start so that GoForwardAgain and StopBoostin can
    /// undo the temporary speed, distance and turning changes.
    /// </summary>
    float speedCache;
    float angrySpeedCache;
    float shivaCurrentVelocity;
    float shivaToPlayerAngle;
    float playerToShivaAngle;
    /// <summary>
    /// Running damage total: DoDamage adds to it, Update takes off 1000 per second, and InDanger
    /// reports values above 10000.
    /// </summary>
    float damageTriggerCache = 0;
    float slowDownDistanceCache;
    float endReachedDistanceCache;
    float rotationSpeedCache;
    float angryRotationSpeedCache;

    /// <summary>
    /// Set to 2 when boosters stop and read through GetRamBlinkRecency.
    /// </summary>
    float ramBlinkJustFiredTimer = 0f;

    public SphereCollider projectileDetector;

    /// <summary>
    /// Inspector toggles that Update handles once and then clears.
    /// </summary>
    public bool setSkinNormal = false;
    public bool setSkinRed = false;
    public bool setSkinDamaged = false;
    public bool setSkinPurple = false;
    public bool setSkinGold = false;

    #region Spawns and death variables
    [Header("Flags and death/spawn control")]
    public bool stageDeath = true;
    public float delayStartTeleport;
    public Transform spawnTransform;
    public float spawnMinDistance;
    public float spawnMaxDistance;

    public bool startSequence;

    public string criticalHealthFlagName;
    StoryFlag criticalHealthFlag;

    public string triggerTeleportSequenceFlagName;
    StoryFlag triggerTeleportSequenceFlag;

    public string healedBackUpFlagName;
    StoryFlag healedBackUpFlag;

    public string totesDeadFlagName;
    StoryFlag totesDeadFlag;

    public string transitionToMaterialName;

    public bool hijackCameraDuringTeleports = true;

    /// <summary>
    /// Decremented once per teleport, and also used as the divisor for the heal per step.
    /// </summary>
    public int teleportCount;
    public bool useMajorHeal;
    float healAmount;
    public float teleportMinDistance;
    public float teleportMaxDistance;
    public float teleportMinTime;
    public float teleportMaxTime;

    public CameraFollow camFollow;

    bool teleportSequenceStarted = false;

    /// <summary>
    /// Teleport step that swaps in transitionToMaterialName, compared against the decremented
    /// teleportCount.
    /// </summary>
    int matChangeIndex;

    bool deathStarted;
    #endregion

    public void StartTeleportSequence()
    {
        teleportSequenceStarted = true;

        if (hijackCameraDuringTeleports)
            camFollow.target = transform;

        // Marking the boss dead sends Update into its branch that stops the agent, so it stays
        // still between teleports.
        isDead = true;
        // Example: startHealth 10000 and teleportCount 4 give 2500 per teleport, so from 1000
        // health the steps are 3500, 6000, 8500, then 11000 clamped to 10000.
        healAmount = startHealth / teleportCount;
        // The integer Range excludes its upper bound, so with 4 teleports the index is 0 to 3;
        // index 3 matches after the first decrement and swaps the skin on the first teleport,
        // while index 0 swaps it on the fourth. If health fills in fewer steps, the swap does not
        // happen.
        matChangeIndex = Random.Range(0,teleportCount);

        CombatController.combatcontroller.SetInvulernable(true);
        StartCoroutine(TeleportSequence());
    }

    private IEnumerator TeleportSequence()
    {
        // Loops until health reaches startHealth, so the number of teleports depends on the health
        // at the start and not only on teleportCount.
        while (health < startHealth)
        {
            teleportCount--;

            ShivaEffects.instance.TeleportOut();
            // Each jump lands at a random point between the min and max distance from the ship,
            // with a random heading.
            transformCache.position = SetStaticShipObject.shipTransformCache.position + StarMaths.randomPointInsideCircleMinDistance(teleportMinDistance, teleportMaxDistance);
            transformCache.SetEulerAnglesY(Random.Range(0f, 360f));

            ShivaEffects.instance.TeleportIn();

            health += healAmount;
            if (health > startHealth)
                health = startHealth;

            if (useMajorHeal)
                ShivaEffects.instance.HealMajor();
            else
                ShivaEffects.instance.Heal();

            if (matChangeIndex == teleportCount)
                SetSkin(transitionToMaterialName);

            yield return new WaitForSeconds(Random.Range(teleportMinTime, teleportMaxTime));
        }

        // Hands the camera back to the ship only after healing is complete.
        if (hijackCameraDuringTeleports)
            camFollow.target = SetStaticShipObject.shipTransformCache;

        if (healedBackUpFlag != null)
            healedBackUpFlag.set = true;
        CombatController.combatcontroller.SetInvulernable(false);
    }

    /// <summary>
    /// Projectiles without fullDamageBoss take off their fixed bossDamage instead of the passed
    /// damage; a null projectile always uses damage. The danger total and damage hit effect still
    /// use the passed damage.
    /// </summary>
    public override void DoDamage(BaseProjectile proj, float damage, DamageType typeOfDamage)
    {
        if (proj != null && !proj.fullDamageBoss)
        {
            health -= proj.bossDamage;
            if(ChallengeController.instance != null)
                if(ChallengeController.instance.insideChallenge)
                    ChallengeController.instance.UpdateStat(ChallengeController.ChallengeStatType.DamageDealt, proj.bossDamage);
        }
        else
        {
            health -= damage;
            if(ChallengeController.instance != null)
                if(ChallengeController.instance.insideChallenge)
                    ChallengeController.instance.UpdateStat(ChallengeController.ChallengeStatType.DamageDealt, damage);
        }

        if (health <= 0f)
            isDead = true;

        // Hits above 3000 play the hit reaction, but only until the death stage has begun.
        if(damage > 3000 && !deathStarted)
            ShivaEffects.instance.TakeDamage();
        UpdateDangerDamage(damage);
        // The overlay strength is the fraction of health lost, e.g. 2500 of 10000 left gives 0.75.
        ShivaEffects.instance.AdjustDamageOverlay(1f - (health / startHealth));
    }

    void Start()
    {
        base.Start();

        instance = this;
        // Takes the agent's current target transform, so the agent must have a target before Start
        // runs.
        aiTarget = aiAgent.target.transform;
        aiAgent.canMove = true;
        aiAgent.canSearch = true;
        canAttack = true;

        CombatController.combatcontroller.bossMode = true;
        speedCache = speed;
        angrySpeedCache = angrySpeed;
        slowDownDistanceCache = aiAgent.slowdownDistance;
        endReachedDistanceCache = aiAgent.endReachedDistance;
        rotationSpeedCache = rotationSpeed;
        angryRotationSpeedCache = angryRotationSpeed;

        // An empty flag name leaves that flag null.
        if (criticalHealthFlagName != string.Empty)
            criticalHealthFlag = StoryController.controller.findFlagByTag(criticalHealthFlagName);

        if (triggerTeleportSequenceFlagName != string.Empty)
            triggerTeleportSequenceFlag = StoryController.controller.findFlagByTag(triggerTeleportSequenceFlagName);
        
        if (healedBackUpFlagName != string.Empty)
            healedBackUpFlag = StoryController.controller.findFlagByTag(healedBackUpFlagName);

        if (totesDeadFlagName != string.Empty)
            totesDeadFlag = StoryController.controller.findFlagByTag(totesDeadFlagName);

        // AfterStart runs 0.05 s later; until then both damage-effect counts stay 0, so the shader
        // step in Update compares 0 with 0 and changes nothing.
        Invoke("SpawnTeleport", delayStartTeleport);
        Invoke("AfterStart", 0.05f);
    }

    void AfterStart()
    {
        // The number of damage effects becomes the number of health stages used in Update.
        damageEffectCount = ShivaEffects.instance.damageEffects.Length;
        remainingDamageEffectCount = damageEffectCount;
    }

    /// <summary>
    /// Places Shiva near spawnTransform if one is set, otherwise around the ship when both
    /// distances are nonzero, otherwise leaves it where it is; the teleport-in effect plays in
    /// every case.
    /// </summary>
    void SpawnTeleport()
    {
        ShivaEffects.instance.TeleportIn();
        if (spawnTransform != null)
        {
            transformCache.position = spawnTransform.position + StarMaths.randomPointInsideCircleMinDistance(spawnMinDistance, spawnMaxDistance);
            transformCache.LookAt(SetStaticShipObject.shipTransformCache.position);
        }
        else if (spawnMinDistance != 0 && spawnMaxDistance != 0)
        {
            transformCache.position = SetStaticShipObject.shipTransformCache.position + StarMaths.randomPointInsideCircleMinDistance(spawnMinDistance, spawnMaxDistance);
            transformCache.LookAt(SetStaticShipObject.shipTransformCache.position);
        }
    }

    /// <summary>
    /// Sets both speeds to reverseSpeed and zeroes the slowdown and end distances so the agent
    /// keeps driving instead of easing off near the target. CancelInvoke makes a repeated call
    /// restart the timer rather than let an earlier timer restore speed early.
    /// </summary>
    public void StareAtPlayerAndReverse(float reverseFor)
    {
        speed = reverseSpeed;
        angrySpeed = reverseSpeed;
        aiAgent.slowdownDistance = 0f;
        aiAgent.endReachedDistance = 0f;
        CancelInvoke("GoForwardAgain");
        Invoke("GoForwardAgain", reverseFor);
    }

    void GoForwardAgain()
    {
        speed = speedCache;
        angrySpeed = angrySpeedCache;
        aiAgent.slowdownDistance = slowDownDistanceCache;
        aiAgent.endReachedDistance = endReachedDistanceCache;
    }

    /// <summary>
    /// Boosting swaps in boosterSpeed and drops both turning rates to 1 for boostFor seconds; a
    /// repeated call restarts the timer.
    /// </summary>
    public void ActivateBoosters(float boostFor)
    {
        speed = boosterSpeed;
        angrySpeed = boosterSpeed;
        aiAgent.slowdownDistance = 0f;
        aiAgent.endReachedDistance = 0f;

        rotationSpeed = 1f;
        angryRotationSpeed = 1f;
        boostersOn = true;

        CancelInvoke("StopBoostin");
        Invoke("StopBoostin", boostFor);
    }

    /// <summary>
    /// Restores every cached value, sets the ram-blink timer to 2 and turns off the booster effect.
    /// </summary>
    void StopBoostin()
    {
        speed = speedCache;
        angrySpeed = angrySpeedCache;
        aiAgent.slowdownDistance = slowDownDistanceCache;
        aiAgent.endReachedDistance = endReachedDistanceCache;
        rotationSpeed = rotationSpeedCache;
        angryRotationSpeed = angryRotationSpeedCache;
        boostersOn = false;
        ramBlinkJustFiredTimer = 2f;
        ShivaEffects.instance.DeactivateBoosters();
    }

    public float GetShivaAngleToPlayer()
    {
        return shivaToPlayerAngle;
    }

    public float GetPlayerAngleToShiva()
    {
        return playerToShivaAngle;
    }

    /// <summary>
    /// Uses the velocity sampled in the last Update; the threshold is 0.5.
    /// </summary>
    public bool HasMovedMuchLately()
    {
        if(shivaCurrentVelocity > 0.5f)
            return true;
        return false;
    }

    public bool InDanger()
    {
        if (damageTriggerCache > 10000f)
            return true;
        return false;
    }

    public float GetRamBlinkRecency()
    {
        return ramBlinkJustFiredTimer;
    }

    public void UpdateDangerDamage(float damage)
    {
        damageTriggerCache += damage;
    }

    /// <summary>
    /// The side is rolled 50/50 only when a strafe begins, then the same sideways force is applied
    /// on every call until Update clears strafing; left pushes along negative right.
    /// </summary>
    void Strafe()
    {
        if(strafing == false)
        {
            if (Random.Range(0, 1f) > 0.5f)
                strafeLeft = true;

            else
                strafeLeft = false;

            strafing = true;
        }
        if(strafeLeft)
            rb.AddForce(transformCache.right * strafeForce * -1f);
        else
            rb.AddForce(transformCache.right * strafeForce);
    }

    public void SetSkin(string type)
    {
        ShivaEffects.instance.SwapMaterial(type);
    }

    void Update ()
    {
        #region Debug Buttons
        if (setSkinNormal)
        {
            setSkinNormal = false;
            SetSkin("normal");
        }
        if (setSkinRed)
        {
            setSkinRed = false;
            SetSkin("red");
        }
        if (setSkinDamaged)
        {
            setSkinDamaged = false;
            SetSkin("damaged");
        }
        if (setSkinPurple)
        {
            setSkinPurple = false;
            SetSkin("purple");
        }
        if (setSkinGold)
        {
            setSkinGold = false;
            SetSkin("gold");
        }
        if (startSequence)
        {
            StartTeleportSequence();
            startSequence = false;
        }
        #endregion

        #region Critical Health Flag Check
        // deathStarted makes this block run only once, even though the flag stays set.
        if (criticalHealthFlag != null && criticalHealthFlag.set && !deathStarted)
        {
            deathStarted = true;
            canAttack = false;
            aiAgent.canMove = false;
            aiAgent.canSearch = false;
            // Each weapon is interrupted before its component is destroyed.
            for (int i = 0; i < weapons.Length; i++)
            {
                weapons[i].Interrupt();
                Destroy(weapons[i]);
            }

            if (bwcache != null)
                Destroy(bwcache);

            if (blocking != null)
                Destroy(blocking);
            // A staged death hands the sequence to the effects; otherwise the end-death effect
            // plays and every other BaseEnemy in the scene gets its health set to 0.
            if (stageDeath)
                ShivaEffects.instance.StageDeath();
            else
            {
                ShivaEffects.instance.EndDeath();
                var enemies = FindObjectsOfType<BaseEnemy>();
                for (int i = 0; i < enemies.Length; i++)
                    if (enemies[i].gameObject != gameObject)
                        enemies[i].health = 0;
            }
        }
        #endregion

        // teleportSequenceStarted stops the sequence restarting each frame while the flag stays
        // set.
        if (triggerTeleportSequenceFlag != null && triggerTeleportSequenceFlag.set == true && teleportSequenceStarted == false)
        {
            StartTeleportSequence();
        }

        // startAttack is forced on at the first Update, so the block below runs every frame after
        // that.
        if(!startAttack)
            startAttack = true;

        if (startAttack)
        {
            // Decays the danger total, e.g. 5000 falls to 4000 after one second; it can dip
            // slightly below zero, where decay stops.
            if (damageTriggerCache > 0)
            {
                damageTriggerCache -= 1000 * Time.deltaTime;
                if (damageTriggerCache > 10000)
                    damageTriggerCache = 0;
            }
            #region Check with ship
            shivaCurrentVelocity = aiAgent.RBVelocity();
            // Both angles are in degrees from 0 to 180; playerToShivaAngle 0 means Shiva is
            // straight ahead of the ship.
            playerToShivaAngle = Vector3.Angle(SetStaticShipObject.shipTransformCache.forward, transformCache.position - SetStaticShipObject.shipTransformCache.position);
            shivaToPlayerAngle = Vector3.Angle(transformCache.forward, SetStaticShipObject.shipTransformCache.position - transformCache.position);
            
            
            if(shivaCurrentVelocity > 0.15f)
                ShivaEffects.instance.ActivateEngines();
            else
                ShivaEffects.instance.DeactivateEngines();
            
            // Above the speed cutoff strafing resets; otherwise a sideways push is applied each
            // frame while Shiva faces the ship within the angle cutoff and the agent can move.
            if(shivaCurrentVelocity > strafeSpeedCutOff)
                strafing = false;
            else if(shivaToPlayerAngle < strafeDegreesCutOff && aiAgent.canMove)
                Strafe();
            #endregion

            #region Pushing Health Updates
            // The slider is taken on the first frame and reports health from the next frame on.
            if (!objs)
            {
                objs = GuiController.report.GetFreeObjectiveSlider();
                objs.SetObjectiveName(objectiveSliderName);
            }
            else
                objs.ReportPercentage(health / startHealth);

            // Example: startHealth 10000 and health 999 give 0.0999, which sets the flag; the
            // check near the top of Update starts the death stage on the next frame.
            if(health / startHealth < 0.1f && !criticalHealthFlag.set)
                criticalHealthFlag.set = true;
            #endregion

            base.Update();

            #region Locomotion Changes
            // An Angry message switches the agent to the angry speed and turning values.
            if (messages.Contains(BossWeaponMessage.Angry))
            {
                angry = true;
                aiAgent.speed = angrySpeed;
                aiAgent.turningSpeed = angryRotationSpeed;
            }
            #endregion

            #region Shader Manipulation
            healthPercentage = health / startHealth;

            // Health stage is the truncated product: 0.45 health with 4 effects gives 1.8,
            // truncated to 1. While that is below remainingDamageEffectCount, one effect is added
            // per frame; healing above it removes one per frame. The count moves only when the
            // effects call reports success.
            if (Mathf.Ceil((int)(healthPercentage * damageEffectCount)) < remainingDamageEffectCount)
            {
                if (ShivaEffects.instance.IncreaseDamageEffects())
                    remainingDamageEffectCount--;
            }
            else if (Mathf.Ceil((int)(healthPercentage * damageEffectCount)) > remainingDamageEffectCount)
            {
                if (ShivaEffects.instance.DecreaseDamageEffects())
                    remainingDamageEffectCount++;
            }
            #endregion

            if (!isDead && canAttack)
            {
                // Blocking takes precedence over bwcache; each scales the base speed and turning
                // rate by its own multipliers.
                if(blocking)
                {
                    aiAgent.speed = speed * blocking.movementSpeed;
                    aiAgent.turningSpeed = rotationSpeed * blocking.rotationSpeed;                    
                }
                else if(bwcache)
                {
                    aiAgent.speed = speed * bwcache.movementSpeed;
                    aiAgent.turningSpeed = rotationSpeed * bwcache.rotationSpeed;                    
                }
                else
                {
                    aiAgent.speed = speed;
                    aiAgent.turningSpeed = rotationSpeed;
                }

                
                // In the main menu the agent's speed and turning are zeroed regardless of the
                // multipliers.
                if(ShipController.control.isMainMenu)
                {
                    aiAgent.speed = 0f;
                    aiAgent.turningSpeed = 0f;
                }
            }
            else
            {
                // Covers death, the death stage and the teleport sequence alike: the agent stops
                // moving and searching.
                aiAgent.canMove = false;
                aiAgent.canSearch = false;

                // Non-staged final death runs once, guarded by totesDeadFlag: player movement is
                // blocked, the ship's MoveTowards is disabled, the final-death effect starts after
                // 1 s, and Shiva is destroyed after 15 s.
                if(!stageDeath && isDead && !totesDeadFlag.set)
                {
                    MovementControl.control.BlockPlayerMovement();
                    CombatController.combatcontroller.SetInvulernable(true);
                    SetStaticShipObject.ship.GetComponent<MoveTowards>().enabled = false;
                    totesDeadFlag.set = true;
                    Invoke("StartFinalDeath", 1f);
                    Invoke("ShivaFinish", 15f);
                }
            }
        }
    }

    public void StartFinalDeath()
    {
        ShivaEffects.instance.FinalDeath();
    }

    public void ShivaFinish()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Returns the slider to the GUI pool, then destroys the effects object and Shiva itself.
    /// </summary>
    public void OnDisable()
    {
        if(objs)
            GuiController.report.ReturnObjectiveSlider(objs);  
        Destroy(ShivaEffects.instance.gameObject);
        Destroy(gameObject);
    }
}
