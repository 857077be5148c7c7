using UnityEngine;

public class ProximityBomb : MonoBehaviour {

    public string detonateFlagString;
    protected StoryFlag detonateFlag;

    [Header("Effects")]
    public string detonationEffectString;
    protected EffectsItem detonationEffect;

 
    [Header("Damage")]
    public Transform detonationLocation;
    public bool detonateOnFlagSet = true;
    public bool deactivateAfterDetonation = true;
    public bool deactivateIfFlagSetOnStart = true;
    public float detonationRange = 50f;
    public float detonationDamage = 5000f;
     
    // Use this for initialization
    void Start () {

        //if a flag string is entered, search for it and assign
        if (detonateFlagString != string.Empty)
            detonateFlag = StoryController.controller.findFlagByTag(detonateFlagString);

        if ((detonateFlag != null) && detonateFlag.set && deactivateIfFlagSetOnStart)
        {
            gameObject.SetActive(false);
            
        }else

        {
            //        on activation, if no detonator transform is assigned just  use that of the bomb
            if (detonationLocation == null)
                detonationLocation = transform;

            //         fetch  effect fron the effects controller
            if (detonationEffectString != string.Empty)
                detonationEffect = EffectsController.effectscontroller.GetParticleByID(detonationEffectString);
    }
    }
	
	// Update is called once per frame
	void Update () {

        //if set to explode, em munitions
        if(detonateOnFlagSet && detonateFlag != null && detonateFlag.set)
        {
            detonate();
        }
	}



    void detonate()
    {
        Collider[] enemies = Physics.OverlapSphere(detonationLocation.position, detonationRange);

        foreach(Collider col in enemies)
        {
            if(col.tag == "Enemy")
            {
                col.GetComponent<BaseEnemy>().DoDamage(new LaserBolt(), detonationDamage, DamageType.Energy);
            }
        }

        // play particles
        if (detonationEffect != null)
            detonationEffect.Emit(detonationLocation.position, detonationLocation.forward, 1, true);
        
        //        shut off object

        if (deactivateAfterDetonation)
        gameObject.SetActive(false);
    }
}
