using UnityEngine;

public class ReclaimerTurret : BaseWeapon {


    public float efficiency;                // the percentage of health to recovered when  claiming
    public float cap;                       //  the maximum amount of health that the  recliam  can grout
    public ParticleSystem effect;

    public AudioSource audioSource;

    float claimIntervalTracker;            //the time until a new attempt should be made to claim.
    float claim;                    // the amount of health claimed

    public override void Target(BaseEnemy enem)
    {
 
    }


    void Start()
    {
        base.Start();

        //  calculate actual range using technical improvement multipliers
        range *= ti;
        
        //  apply the lootbox bonus to efficiency and cap

        efficiency *=   LootboxController.instance.GetBonusValue(LootboxBonusType.ReclaimerEfficiency);
        cap *= LootboxController.instance.GetBonusValue(LootboxBonusType.ReclaimerEfficiency);

        claimIntervalTracker = coolDown / bonusCooldown;

    }


    protected bool ReadyToFire()
    {
        

        if ((claimIntervalTracker <= 0f)  && CombatController.combatcontroller.CanPlayerFire() )
        {
            // if this turret is in the  firegroup and the current firecontroller is firegroup, return false 
            if (firegroup && CombatController.combatcontroller.FireControlled())
                return false;

            return true;
        }
        
        return false;
    }

    // Update is called once per frame
    void Update()
    {
        base.Update();

        if(claimIntervalTracker > 0f)
            claimIntervalTracker -= Time.deltaTime * CombatController.combatcontroller.cooldownBonus;
      
        if (ReadyToFire())
        {
            claim = CombatController.combatcontroller.EnemyHealthExplodedNearby(cacheTransform.position, range);
            

            if (claim > 0f)
            {

                // activate player control for reclaim
                CombatController.combatcontroller.ActivateReclaimer(claim* efficiency * CombatController.combatcontroller.cooldownBonus, cap);

                effect.Play();
                audioSource.Play();

                //     reaet cloldowwn
                ResetCoolDown();
            }
            
            
        }
        
    }

    protected void ResetCoolDown()
    {
        claimIntervalTracker = coolDown / bonusCooldown;
    }

}
