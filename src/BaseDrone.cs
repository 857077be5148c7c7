using UnityEngine;
using Pathfinding;
using Pathfinding.RVO;
using System;
using System.Linq;

/// <summary>
/// Drone movement AI. Used in Collector Drones
/// </summary>
public abstract class BaseDrone : MonoBehaviour
{
    /// <summary>
    /// The icon that appears on the screen if off-screen.
    /// </summary>
    public GameObject icon;
    /// <summary>
    /// The player energy value of the drone.
    /// </summary>
    public float PlayerConsumptionDivider = 10f;
    /// <summary>
    /// The Energy level of the drone. This dictates how long drones will take to return to the ship and work on a fill of fuel.
    /// </summary>
    public float Energy;
    /// <summary>
    /// The percent recharge per second.
    /// </summary>
    public float EnergyPercentRechargePerSecond = 0.25f; //25% every second by default.

    public float currentEnergy;
    /// <summary>
    /// How fast the drone consumes the Energy value above.
    /// </summary>
    public float EnergyDrainPerSecond;

    /// <summary>
    /// used to determine if or when this drone reaches zero energy where it can no longer function.
    /// </summary>
    public bool powerEmpty = true;

    /// <summary>
    /// A identifierstring for the drone particle effect. Not Required
    /// </summary>
    public string rechargeEffectString = "DroneRecharge";
    /// <summary>
    /// How long we wait to emit a effect.
    /// </summary>
    public float emitRechargeEffectTime = 0.15f;
    /// <summary>
    /// A identifierstring for the drone disabled effect. Not required.
    /// </summary>
    public string droneOutOfPowerEffectString = "DronePowerOut";


    /// <summary>
    /// the Cached transform object used for position.
    /// </summary>
    public Transform transformcache;
    public Transform rechargeStation;
    /// <summary>
    /// Used to determine if we're recharging or not.
    /// </summary>
    public bool isRecharging;

    /// <summary>
    /// How close the drone has to be to stick the landing and start recharging.
    /// </summary>
    public float dockRange = 2f;

    /// <summary>
    /// Triggers drone go-home behvior when out of range of the station
    /// </summary>
    public bool unitTooFarFromShip;

    /// <summary>
    /// Values related to the fuel usage of this drone.
    /// </summary>
    public float fuelUsage;

    #region distance controls

    [Header("Distance Control")]

    /// <summary>
    /// Related to the detection range of the drone, how far away is the drone from the ship.
    /// </summary>
    public float shipMaximumOperationDistance;

    private float shipMaximumOperationDistanceOriginal;

    /// <summary>
    /// How close the drone has to be to the ship to become active again.
    /// </summary>
    public float shipReturnDistanceReactivation;

    private float shipReturnDistanceReactivationOriginal;

    /// <summary>
    /// How far does the drone detect and acquire resources to pickup.
    /// </summary>
    public float shipMaxSearchRange;
    #endregion
    /// <summary>
    /// The Cached position value of where the drone idles.
    /// </summary>
    public Transform droneIdlePosition;
    /// <summary>
    /// Used in targeting, how far should the drone check for enemies?
    /// </summary>
    public float detectionRange;
    /// <summary>
    /// Total range of the circle cast, be sure to remain on the integers.
    /// </summary>
    public float Range;

    private float rangeOriginal;

    /// <summary>
    /// Status of the drone, if this is false, he's got a task and will not just randomly work things. This is setup
    /// this way as all collection mechanics have been moved modular.
    /// </summary>
    public abstract bool IsIdle();

    protected DroneMovement aiAgent;

    private EffectsItem rechargeEffect;
    private float emitRechargeEffectTimer;

    private EffectsItem droneOutOfPowerEffect;

    // Use this for initialization
    public virtual void Start()
    {

        transformcache = transform;

        currentEnergy = Energy;
        rangeOriginal = Range;

        shipMaximumOperationDistanceOriginal = shipMaximumOperationDistance;
        shipReturnDistanceReactivationOriginal = shipReturnDistanceReactivation;
        aiAgent = GetComponent<DroneMovement>();

        if (aiAgent == null)
        {
            aiAgent = transform.parent.GetComponent<DroneMovement>();
        }

        if (aiAgent.target == null)
        {
            var t = new GameObject();
            t.name = name + " target";
            aiAgent.target = t.transform;
        }
        rechargeEffect = EffectsController.effectscontroller.GetParticleByID(rechargeEffectString);
        droneOutOfPowerEffect = EffectsController.effectscontroller.GetParticleByID(droneOutOfPowerEffectString);
    }

    /// <summary>
    /// Teleports the drone under the ship.
    /// </summary>
    public void TeleportHome()
    {
        aiAgent.transform.position = droneIdlePosition.position;
    }

    bool CanCharge()
    {
        //We're already charged
        if (currentEnergy >= Energy)
        {
            currentEnergy = Energy;
            return false;
        }

        //not enough fuel to recharge
        if(!CombatController.combatcontroller.checkFuel(Energy * EnergyPercentRechargePerSecond * Time.deltaTime / PlayerConsumptionDivider))
        {
            return false;
        }

        if (CombatController.combatcontroller.isOnFuelDock)
        {
            if (currentEnergy > Energy * 0.9f && !isRecharging) //buffer so drone isn't constantly exiting and entering the ship
            {
                return false;
            }
            return true; //this is our home, sweet home, we don't need to check any other things.
        }

        if (Vector3.Distance(transformcache.position, droneIdlePosition.position) > dockRange + transformcache.position.y) //North is increasing Y, so account for this.
        {
            return false;//a bit far off from home
        }
        if (currentEnergy > Energy * 0.8f && !isRecharging) //buffer so drone isn't constantly exiting and entering the ship
        {
            return false;
        }

        return true;
    }

    void CheckForDroneBuffs()
    {
        if (Range != rangeOriginal * CombatController.combatcontroller.DroneSeekBonus())
        {
            Range = (rangeOriginal * CombatController.combatcontroller.DroneSeekBonus());
        }
        if (shipMaximumOperationDistance != shipMaximumOperationDistanceOriginal * CombatController.combatcontroller.DroneSeekBonus())
        {
            shipMaximumOperationDistance = (shipMaximumOperationDistanceOriginal * CombatController.combatcontroller.DroneSeekBonus());
        }

        if (shipReturnDistanceReactivation != shipReturnDistanceReactivationOriginal * CombatController.combatcontroller.DroneSeekBonus())
        {
            shipReturnDistanceReactivation = (shipReturnDistanceReactivationOriginal * CombatController.combatcontroller.DroneSeekBonus());
        }
    }

    // Update is called once per frame
    public virtual void Update()
    {
        CheckForDroneBuffs();

        isRecharging = CanCharge();

        if(!isRecharging)
        {
            //If we're in the process of recharging, drone doesn't call back home, but charges for the same amount as playerpower burn.
            currentEnergy -= (EnergyDrainPerSecond * Time.deltaTime)/ShipController.control.DronePowerUsageReduction();

            if(currentEnergy <= 0)
            {
                //Drone is empty out of power and is returning home.

                powerEmpty = true;
                currentEnergy = 0;
                aiAgent.targettingPlayer = true;
                aiAgent.target.position = droneIdlePosition.position;
                aiAgent.endReachedDistance = 0.25f;
                
                if (droneOutOfPowerEffect != null)
                {
                    emitRechargeEffectTimer -= Time.deltaTime;
                    if (emitRechargeEffectTimer < 0)
                    {
                        emitRechargeEffectTimer = emitRechargeEffectTime;
                        droneOutOfPowerEffect.Emit(transformcache.position, transformcache.forward, 1, true);
                    }
                }
            }
            else
            {
                powerEmpty = false;
                //drone is out of range of the ship.
                if (Vector3.Distance(SetStaticShipObject.shipTransformCache.position, transformcache.position) > shipMaximumOperationDistance || unitTooFarFromShip)
                {
                    unitTooFarFromShip = true;
                    aiAgent.targettingPlayer = true;
                    if (Vector3.Distance(SetStaticShipObject.shipTransformCache.position, transformcache.position) < shipReturnDistanceReactivation)
                    {
                        unitTooFarFromShip = false;
                        aiAgent.targettingPlayer = false;
                    }
                }
            }
        }
        else
        {
            //Drone is recharging, do NOT let this drone target anything.
            aiAgent.target.position = droneIdlePosition.position;
            aiAgent.targettingPlayer = true;

            emitRechargeEffectTimer -= Time.deltaTime;
            if (emitRechargeEffectTimer < 0)
            {
                if (rechargeEffect != null)
                {
                    rechargeEffect.Emit(transformcache.position, transformcache.forward, 1, true);
                }
                emitRechargeEffectTimer = emitRechargeEffectTime;
            }

            //Normal Recharge
            currentEnergy += Energy * EnergyPercentRechargePerSecond * Time.deltaTime;
            CombatController.combatcontroller.deductFuel(((Energy * EnergyPercentRechargePerSecond * Time.deltaTime)/PlayerConsumptionDivider)/ShipController.control.DronePowerUsageReduction());
        }
    }

    public void Destroy()
    {
        Destroy(gameObject);
    }
}
