/*
 * Runs a continuous lightning beam weapon that can join other lightning towers into a tree. A
 * master tower locks onto an enemy and beams it. Idle towers within link distance become children
 * that beam into their parent and add their damage, efficiency bonus and power to the master's
 * totals. Target makes a tower master, pulls in nearby idle towers through SetupChildDLAs and
 * computes the totals; TriggerChainRecalc flags the path up to the master so the next Update
 * recomputes them. Each Update drains ship fuel or drone energy, aims the pooled beam and feeds a
 * LightningNode on the target. Idle towers periodically seek a busy tower to join.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LightningTower : BaseWeapon {
    /// <summary>
    /// When set, FindTowers announces this tower to every other tower and OnDisable removes it from
    /// their otherTowers lists.
    /// </summary>
    public bool isDeployableDLA;
    /// <summary>
    /// Switches fuel from the ship's gameFuel to drone.currentEnergy, and scales range and damage
    /// by the drone's bonuses instead of ti and bonusDamage.
    /// </summary>
    public bool isDroneDLA;
    public CombatDrone drone;
    /// <summary>
    /// Range before any bonus, captured in Start so CheckDroneBuff can rescale it without
    /// compounding.
    /// </summary>
    float rangeOriginal;

    [Header("Sound Effect Settings")]
    public AudioSource lightningBaseSound;
    public AudioClip[] lightningFlavourClips;
    public AudioSource lightningFlavourSoundSource;
    /// <summary>
    /// Counts down while the beam hits a target; once below zero a random flavour clip plays and
    /// the timer restarts somewhere between minimumFlavourTime and maximumFlavourTime.
    /// </summary>
    float flavourTimer = 3.0f;
    public float minimumFlavourTime;
    public float maximumFlavourTime;
    [Range(0.0f, 1.0f)]
    public float volumeRangeMin;
    [Range(0.0f, 1.0f)]
    public float volumeRangeMax;
    [Range(0.0f, 1.0f)]
    public float pitchRangeMin;
    [Range(0.0f, 1.0f)]
    public float pitchRangeMax;

    #region Firing of the Barrel
    [Header("Barrel Firing")]
    public Transform firingPosition;
    public string FireEffectParticleTag;
    protected EffectsItem FireEffectParticle;
    public WeaponType projectileToFire;
    public string muzzleEffectTag;
    EffectsItem muzzleEffect;
    public Transform muzzleEffectPosition;
    /// <summary>
    /// LightningNode on the current target, found or added by ResolveNode.
    /// </summary>
    LightningNode currentNode;
    public LightningNodeData nodeData;
    /// <summary>
    /// Added once for each non-master tower in the tree, so a master with three children at 0.1
    /// multiplies the combined damage by 1.3.
    /// </summary>
    public float efficiencyBonus = 0.1f;
    public float powerPerSecond;
    //Everything we need to know about firing
    public LightningBeamProjectile curProjectile;
    //Special and Hidden Many Dynamic Links
    public bool master;
    public float muzzleEffectTime;
    float muzzleEffectTimer;
    /// <summary>
    /// Sum of turretDamage over the whole subtree, times one plus the efficiency bonus; only a
    /// master recomputes it, and ClearTarget adds it to the released enemy's turretDamage.
    /// </summary>
    public float combinedDamage;
    /// <summary>
    /// Sum of powerPerSecond over this tower's subtree, recomputed on every busy tower when
    /// needsRebuild is set and passed to the beam and the node as the power level.
    /// </summary>
    public float combinedPowerPerSecond;
    //Special DLA Group Linking
    public List<LightningTower> otherTowers = new List<LightningTower>();
    /// <summary>
    /// Towers beaming into this one; their values roll up through the Recalc methods.
    /// </summary>
    public List<LightningTower> childTowers = new List<LightningTower>();
    public LightningTower arrayTarget;
    public LightningTower parentTower;
    /// <summary>
    /// Scratch reference shared by GetNearbyBusyDLA, CheckForMaster, ClearEntireTree and Update, so
    /// its value only holds until the next of these calls.
    /// </summary>
    public LightningTower tempTower;
    public List<LightningTower> tempTowers = new List<LightningTower>();
    public List<LightningTower> nearbyTowers = new List<LightningTower>();
    /// <summary>
    /// Distance to the best candidate so far inside GetNearbyBusyDLA.
    /// </summary>
    float currentChosenDistance;
    /// <summary>
    /// Update increments this and runs the parent range check or the busy-tower search once it
    /// exceeds frameCounter, then resets it to 0, so with 20 that happens every 21 frames.
    /// </summary>
    int frameCount = 0;
    int frameCounter = 20;

    /// <summary>
    /// Default link radius, scaled by cooldownBonus or the drone range bonus in DistanceCheckTower.
    /// </summary>
    public float maxLinkDistance = 14;
    /// <summary>
    /// Radius used for the second level of linking in SetupChildDLAs.
    /// </summary>
    public float closeLinkDistance = 2;

    /// <summary>
    /// Set by TriggerChainRecalc; the next busy Update recomputes the combined values and clears
    /// it.
    /// </summary>
    bool needsRebuild = false;
    #endregion

    // Use this for initialization
    void Start() {
        // Range is captured before scaling and SetIdle clears any links, then range and damage
        // take the drone's bonuses or ti and bonusDamage.
        base.Start();
        rangeOriginal = range;
        SetIdle();
        if (isDroneDLA) {
            range *= drone.GetBonusRange();
            turretDamage *= drone.GetBonusDamage();
        } else {
            range *= ti;
            turretDamage *= bonusDamage;
        }
        if(FireEffectParticleTag != null) {
            FireEffectParticle = EffectsController.effectscontroller.GetParticleByID(FireEffectParticleTag);
        }
        if (muzzleEffectTag != null) {
            muzzleEffect = EffectsController.effectscontroller.GetParticleByID(muzzleEffectTag);
        }
        nodeData.FillEffects();
        // Until this delayed call runs, otherTowers is empty, so no linking can happen in the
        // first tenth of a second.
        Invoke("FindTowers", 0.1f);
    }

    /// <summary>
    /// Tests whether this frame's draw leaves fuel above zero: for example gameFuel 5, fuelUsage
    /// 10, a deduction of 2 and deltaTime 0.02 take 0.1, leaving 4.9, so true.
    /// </summary>
    bool HasEnoughFuel() {
        if (!isDroneDLA) {
            return ShipController.control.gameFuel - (fuelUsage / ShipController.control.TurretPowerUsageDeduction()) * Time.deltaTime > 0;
        } else {
            return (drone.currentEnergy - (fuelUsage / ShipController.control.DronePowerUsageReduction()) * Time.deltaTime > 0);
        }
    }

    /// <summary>
    /// Takes the same amount HasEnoughFuel tested, either from the drone's energy or through the
    /// combat controller.
    /// </summary>
    void DeductFuel() {
        if (isDroneDLA) {
            drone.currentEnergy -= (fuelUsage / ShipController.control.DronePowerUsageReduction()) * Time.deltaTime;
        } else {
            CombatController.combatcontroller.deductFuel((fuelUsage / ShipController.control.TurretPowerUsageDeduction()) * Time.deltaTime);
        }
    }

    /// <summary>
    /// Re-derives range from rangeOriginal and the current drone range bonus whenever they differ,
    /// replacing the drone multiplier set in Start.
    /// </summary>
    void CheckDroneBuff() {
        if (range != rangeOriginal * CombatController.combatcontroller.DroneRangeBonus()) {
            range = (rangeOriginal * CombatController.combatcontroller.DroneRangeBonus());
        }
    }

    // Update is called once per frame
    void Update() {
        frameCount++;
        if (isDroneDLA) {
            CheckDroneBuff();
            // A drone master with no parent follows its drone turret's target and retargets
            // whenever that changes.
            if (master && curTarget != drone.turret.curTarget && parentTower == null) {
                Target(drone.turret.curTarget);
            }
        }
        // A busy tower goes idle and releases its beam when it has neither target nor parent,
        // lacks fuel, a story is running or the player can't fire; the fire-group clause stands
        // outside busy and applies in any state.
        if (busy && ((curTarget == null && parentTower == null) || !HasEnoughFuel() || StoryController.controller.BusyWithStory() || !CombatController.combatcontroller.CanPlayerFire()) || (firegroup && CombatController.combatcontroller.FireControlled())) {
            if (curProjectile != null) {
                curProjectile.Deactivate();
                curProjectile = null;
            }
            SetIdle();
            return;
        }
        if (master && curTarget == null) {
            RefreshTarget();
            if(curTarget != null) {
                busy = true;
            }
        }
        if (busy) {
            muzzleEffectTimer += Time.deltaTime;
            if (muzzleEffectTimer > muzzleEffectTime) {
                muzzleEffect.Emit(muzzleEffectPosition.position, muzzleEffectPosition.forward, 1, true);
            }
            // Only the master rolls up the tree's damage and efficiency bonus; every tower sums
            // its own subtree's power for its beam.
            if (needsRebuild) {
                if(master) {
                    combinedDamage = RecalcDamage();
                    combinedDamage *= 1 + RecalcEfficiencyBonus();
                }
                combinedPowerPerSecond = RecalcPowerPerSecond();                
                needsRebuild = false;
            }
            DeductFuel();
            // A beam is taken from the pool once and kept until idle; if the pool returns null
            // nothing is drawn, but fuel was already deducted above.
            if (curProjectile == null) {
                curProjectile = ProjectilePool.pool.GetProjectile(projectileToFire) as LightningBeamProjectile;
                if (curProjectile != null) curProjectile.gameObject.SetActive(true);
            }       
            if(curTarget != null) {
                // A tower with its own target acts as a root, so any parent link is dropped.
                if(parentTower != null) {
                    parentTower = null;
                }
                ResolveNode();
                // The target counts as lost when dead, inactive or beyond range; the tower idles
                // and then asks RefreshTarget for a new one.
                if (curTarget.IsDead() || (!curTarget.gameObject.activeInHierarchy) || Vector3.Distance(cacheTransform.position, curTarget.transform.position) > range) {
                    SetIdle();
                    RefreshTarget();
                    if(curTarget == null) {
                        SetIdle();
                    }
                } else {
                    if(curProjectile != null) {
                        curProjectile.SetPositions(firingPosition.position, curTarget.transform.position);
                        curProjectile.SetPowerLevel(combinedPowerPerSecond);
                    }
                    if (lightningBaseSound != null) {
                        if (!lightningBaseSound.isPlaying)  {
                            lightningBaseSound.pitch = UnityEngine.Random.Range(pitchRangeMin, pitchRangeMax);
                            lightningBaseSound.volume = UnityEngine.Random.Range(volumeRangeMin, volumeRangeMax);
                            lightningBaseSound.Play();
                        }
                    }
                    flavourTimer -= Time.deltaTime;
                    if(flavourTimer < 0.0f) {
                        lightningFlavourSoundSource.PlayOneShot(lightningFlavourClips[UnityEngine.Random.Range(0,lightningFlavourClips.Length)]);
                        flavourTimer = UnityEngine.Random.Range(minimumFlavourTime, maximumFlavourTime);
                    }
                }
            } else if (parentTower != null) {
                if (curProjectile != null) {
                    curProjectile.SetPositions(firingPosition.position, parentTower.firingPosition.position);
                    curProjectile.SetPowerLevel(combinedPowerPerSecond);
                }
                CheckParentForIdle();
                if(frameCount > frameCounter) {
                    frameCount = 0;
                    CheckParentRange();
                }
            } else {
                SetIdle();
            }
        } else {
            // An idle tower drops its beam and every 21 frames attaches to the nearest busy tower
            // within reach, then flags the path up to the master for a rebuild.
            if (curProjectile != null) {
                curProjectile.Deactivate();
                curProjectile = null;
            }
            if (frameCount > frameCounter) {
                frameCount = 0;
                tempTower = GetNearbyBusyDLA();
                if(tempTower != null) {
                    AddAsChildToDLA(tempTower);
                    busy = true;
                    TriggerChainRecalc();
                }
            }
        }
    }

    public void AddDLA(LightningTower tower) {
        otherTowers.Add(tower);
    }

    public void RemoveDLA(LightningTower tower) {
        otherTowers.Remove(tower);
    }

    /// <summary>
    /// Children are detached and idled before SetIdle runs, since SetIdle clears childTowers and
    /// would leave them pointing at this tower.
    /// </summary>
    void OnDisable() {
        for(int i = 0; i < childTowers.Count; i++) {
            childTowers[i].ClearParent();
            childTowers[i].SetAllChildrenIdle();
        }
        ClearTarget();
        SetIdle();
        RemoveFromParentDLA();
        if (isDeployableDLA) {
            if (curProjectile != null) {
                curProjectile.Deactivate();
                curProjectile = null;
            }
            for (int i = 0; i < otherTowers.Count; i++) {
                if(otherTowers[i] != null) {
                    otherTowers[i].RemoveDLA(this);
                }
            }
        }
    }

    /// <summary>
    /// Depth first: children idle before this tower's SetIdle clears its child list, otherwise the
    /// recursion would have nothing to walk.
    /// </summary>
    public void SetAllChildrenIdle() {
        for (int i = 0; i < childTowers.Count; i++) {
            childTowers[i].SetAllChildrenIdle();
        }
        SetIdle();
    }

    /// <summary>
    /// Walks parent links toward the root and returns true at the first master found from the
    /// grandparent upward; parentTower must be non-null.
    /// </summary>
    public bool CheckForMaster() {
        tempTower = parentTower;
        while(tempTower.parentTower != null) {
            tempTower = tempTower.parentTower;
            if (tempTower.master) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Climbs to the root of this tower's tree and idles the root and all its descendants;
    /// parentTower must be non-null.
    /// </summary>
    public void ClearEntireTree() {
        tempTower = parentTower;
        while (tempTower.parentTower != null) {
            tempTower = tempTower.parentTower;
        }
        tempTower.SetAllChildrenIdle();
    }

    /// <summary>
    /// Finds or attaches a LightningNode on the target and hands it this tower's data, combined
    /// power and combined damage on every call.
    /// </summary>
    void ResolveNode() {
        if (curTarget == null) {
            return;
        }
        currentNode = curTarget.gameObject.GetComponent<LightningNode>();
        if (currentNode == null) {
            currentNode = curTarget.gameObject.AddComponent<LightningNode>();
        }
        if (currentNode != null) {
            currentNode.SetData(nodeData);
            currentNode.ReceivePower(combinedPowerPerSecond, combinedDamage);
        }
    }

    /// <summary>
    /// Rebuilds otherTowers from the scene; a deployable tower also adds itself to each existing
    /// tower's list so they learn about it.
    /// </summary>
    void FindTowers() {
        otherTowers = new List<LightningTower>(FindObjectsOfType<LightningTower>());
        if (isDeployableDLA) {
            for (int i = 0; i < otherTowers.Count; i++) {
                if (otherTowers[i] != this) {
                    otherTowers[i].AddDLA(this);
                }
            }
        }
    }

    /// <summary>
    /// The enemy is stored before the check, so when fuel, story or fire permission fail, SetIdle
    /// passes it to ClearTarget and the tower ends up with no target.
    /// </summary>
    public override void Target(BaseEnemy enem) {
        curTarget = enem;
        if (!HasEnoughFuel() || StoryController.controller.BusyWithStory() || !CombatController.combatcontroller.CanPlayerFire()) {
            SetIdle();
            return;
        }
        busy = true;
        master = true;
        TriggerChainRecalc();
        // Links idle towers within maxLinkDistance, and each of those links idle towers within
        // closeLinkDistance of itself.
        SetupChildDLAs(0.0f, true);
        combinedDamage = RecalcDamage();
        combinedDamage *= 1 + RecalcEfficiencyBonus();
        combinedPowerPerSecond = RecalcPowerPerSecond();
        // The values were just recomputed, so the rebuild flag set by TriggerChainRecalc above is
        // cleared.
        needsRebuild = false;
        ResolveNode();
    }

    /// <summary>
    /// Flags this tower and then climbs through non-master ancestors, flagging each, until it
    /// reaches and flags a master or runs out of parents.
    /// </summary>
    public void TriggerChainRecalc() {
        needsRebuild = true;
        if (parentTower != null && !master) {
            parentTower.TriggerChainRecalc();
        }
    }

    /// <summary>
    /// A master at 5 with two children at 3, one of which has a child at 2, yields 5 + 3 + 3 + 2 =
    /// 13.
    /// </summary>
    public float RecalcDamage() {
        float tempDamage = turretDamage;
        for (int i = 0; i < childTowers.Count; i++) {
            tempDamage += childTowers[i].RecalcDamage();
        }
        return tempDamage;
    }

    /// <summary>
    /// The master adds nothing itself, so a master with two children at 0.1 yields 0.2 and its
    /// damage is multiplied by 1.2.
    /// </summary>
    public float RecalcEfficiencyBonus() {
        float tempEfficiencyBonus = 0.0f;
        if (!master) {
            tempEfficiencyBonus = efficiencyBonus;
        }
        for (int i = 0; i < childTowers.Count; i++) {
            tempEfficiencyBonus += childTowers[i].RecalcEfficiencyBonus();
        }
        return tempEfficiencyBonus;
    }

    public float RecalcPowerPerSecond() {
        float tempPowerPerSecond = powerPerSecond;
        for (int i = 0; i < childTowers.Count; i++) {
            tempPowerPerSecond += childTowers[i].RecalcPowerPerSecond();
        }
        return tempPowerPerSecond;
    }

    /// <summary>
    /// Returns the nearest busy tower other than the current parent, or null. The first candidate
    /// must pass DistanceCheckTower at maxLinkDistance; later ones only need to be closer than the
    /// best so far. Update calls this while idle, so this tower is not busy at that point.
    /// </summary>
    public LightningTower GetNearbyBusyDLA() {
        tempTower = null;
        for (int i = 0; i < otherTowers.Count; i++) {
            if (otherTowers[i].busy) {
                if (tempTower == null && otherTowers[i] != parentTower &&  DistanceCheckTower(otherTowers[i], maxLinkDistance)) {
                    tempTower = otherTowers[i];
                    currentChosenDistance = DistanceFromTower(tempTower);
                } else if(tempTower != null && otherTowers[i] != parentTower && DistanceFromTower(otherTowers[i]) < currentChosenDistance) {
                    tempTower = otherTowers[i];
                    currentChosenDistance = DistanceFromTower(tempTower);
                }
            }
        }
        return tempTower;
    }

    public float DistanceFromTower(LightningTower other) {
        return (Vector3.Distance(cacheTransform.position, other.cacheTransform.position));
    }

    /// <summary>
    /// Adds this tower to the parent's children at most once and marks it busy only then;
    /// parentTower is set either way.
    /// </summary>
    public void AddAsChildToDLA(LightningTower newParent) {
        if (!newParent.childTowers.Contains(this)) {
            newParent.childTowers.Add(this);
            busy = true;
        }
        parentTower = newParent;
    }

    public void CheckParentForIdle() {
        if (parentTower != null && !parentTower.busy) {
            SetIdle();
        }
    }

    /// <summary>
    /// A failed range check, including a null parent, which DistanceCheckTower reports as false,
    /// detaches and idles; otherwise the tower re-adds itself if the parent's list no longer holds
    /// it and flags a rebuild.
    /// </summary>
    public void CheckParentRange() {
        if (!DistanceCheckTower(parentTower)) {
            RemoveFromParentDLA();
            SetIdle();
        } else if(parentTower != null) {
            //Check that we are active in the child list.
            bool contains = false;
            for(int i = 0; i < parentTower.childTowers.Count; i++) {
                if(parentTower.childTowers[i] == this) {
                    contains = true;
                    break;
                }
            }
            if (!contains) {
                AddAsChildToDLA(parentTower);
                TriggerChainRecalc();
            }
        }
    }

    public void RemoveChild(LightningTower child) {
        if (childTowers.Contains(child)) {
            childTowers.Remove(child);
        }
        TriggerChainRecalc();
    }

    public void RemoveFromParentDLA() {
        if(parentTower != null) {
            parentTower.RemoveChild(this);
        }
        ClearParent();
    }

    /// <summary>
    /// A checkRange of 0 means maxLinkDistance. The radius is scaled by the drone range bonus or
    /// cooldownBonus and compared strictly: with 14 and cooldownBonus 1.5, towers closer than 21
    /// units pass.
    /// </summary>
    public bool DistanceCheckTower(LightningTower other, float checkRange = 0.0f) {
        if (checkRange == 0.0f) {
            checkRange = maxLinkDistance;
        }
        if (cacheTransform == null || other == null || other.cacheTransform == null) {
            return false;
        }
        if (isDroneDLA) {
            checkRange *= CombatController.combatcontroller.DroneRangeBonus();
        } else {
            checkRange *= CombatController.combatcontroller.cooldownBonus;
        }
        if (Vector3.Distance(cacheTransform.position, other.cacheTransform.position) < checkRange) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// cooldownBonus is applied here and again inside DistanceCheckTower, so a non-drone tower with
    /// bonus 1.5 reaches 14 × 1.5 × 1.5 = 31.5 units on the first level.
    /// </summary>
    public void SetupChildDLAs(float checkRange = 0.0f, bool recur = false) {
        tempTowers.Clear(); //BUGFIX: Since we use a temporary list, make sure we clear it when we use it.
        if (checkRange == 0.0f) {
            checkRange = maxLinkDistance;
        }
        checkRange *= CombatController.combatcontroller.cooldownBonus;
        for(int i = 0; i < otherTowers.Count; i++) {
            // Only idle towers are taken, and each turns busy as it is attached, so the
            // second-level passes skip it.
            if(!otherTowers[i].busy && otherTowers[i] != this) {
                if(DistanceCheckTower(otherTowers[i], checkRange)) {
                    otherTowers[i].AddAsChildToDLA(this);
                    if (recur) {
                        otherTowers[i].SetupChildDLAs(closeLinkDistance, false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only this list is cleared; the former children keep their parentTower until their own checks
    /// run.
    /// </summary>
    public void ClearChildren() {
        if(childTowers.Count > 0) {
            childTowers.Clear();
        }
    }

    public void ClearParent() {
        parentTower = null;
    }

    /// <summary>
    /// master is cleared before TriggerChainRecalc so the flag climbs through the parent, and the
    /// parent link is cleared only after that climb.
    /// </summary>
    public void SetIdle() {
        busy = false;
        master = false;
        TriggerChainRecalc();
        ClearChildren();
        ClearParent();
        ClearTarget();
        if(lightningBaseSound != null) {
            if (lightningBaseSound.isPlaying) {
                lightningBaseSound.Stop();
            }
        }
    }

    /// <summary>
    /// On release the enemy's turretTargetting is incremented and this tower's combinedDamage is
    /// added to its turretDamage.
    /// </summary>
    public void ClearTarget() {
        busy = false;
        if (curTarget != null) {
            curTarget.turretTargetting++;
            curTarget.turretDamage += combinedDamage;
            curTarget = null;
        }
    }
}
