/*
 * Links enemies into a lightning chain. Each LightningNode sits on an enemy and damages it using
 * the power and damage passed in through ReceivePower. When its power beats the enemy's split
 * threshold, it attaches a node to the nearest unlinked enemy and passes on half. Power clears at
 * the end of every Update, so a chain lives only while ReceivePower keeps reaching its head, which
 * cascades halves down the children. A pooled beam projectile draws each link, and OnDisable
 * returns the beam and destroys the component.
 */
using UnityEngine;

public class LightningNode : MonoBehaviour 
{
    public LightningNodeData data;
    
    private LightningBeamProjectile lbp;
    private LightningNode childNode;
    private BaseEnemy attachedEnemy;

    //inherited stats
    private float currentPower;
    private float currentDamage;

    //self flags
    public bool destroyed;

    //parent cache
    private Transform transformcache;
    
    //use these to keep track of time
    private float splitTimer;
    private float effectsTimer;
    
    /// <summary>
    /// Must run before the first split search, because transformcache is only set here.
    /// </summary>
    public void SetData(LightningNodeData lnd)
    {        
        this.data = lnd;
        this.transformcache = this.transform;
    }

    void Start()
    {
        // A node does nothing without a BaseEnemy on the same GameObject, apart from removing
        // itself once power is zero.
        this.attachedEnemy = this.gameObject.GetComponent<BaseEnemy>();
    }

    private BaseEnemy winner;
    private float distance;
    void Update()
    {
        if (CombatController.combatcontroller.IsPlayerDead())
        {
            this.OnDisable();
        }
        if (this.attachedEnemy != null)
        {                                    
            // A node seeks a new target only while it has no child, no beam and enough power, and
            // it searches once every splitTime seconds.
            if (this.lbp == null && currentPower > this.attachedEnemy.lightningSplitThreshold && this.childNode == null)
            {
                splitTimer += Time.deltaTime;
                if (splitTimer > this.data.splitTime)
                {
                    splitTimer = 0;
                    // Large starting value so the first qualifying enemy always wins.
                    distance = 9999999f;

                    winner = null;
                    Collider[] hits = Physics.OverlapSphere(transform.position, this.data.maxSeekRange, this.data.enemyLayer);
                    for (int i = 0; i < hits.Length; i++)
                    {
                        // Skipping anything that already has a LightningNode also skips this
                        // enemy's own node and every linked enemy, so a chain cannot loop back.
                        if (hits[i].GetComponent<BaseEnemy>() && !hits[i].GetComponent<LightningNode>())
                        {
                            float thisDistance = Vector3.Distance(this.transformcache.position, hits[i].transform.position);
                            if (thisDistance < distance)
                            {
                                winner = hits[i].GetComponent<BaseEnemy>();
                                distance = thisDistance;
                            }
                        }
                    }

                    if (winner != null)
                    {
                        ResolveNode(winner);
                    }
                }

                effectsTimer += Time.deltaTime;
                if (effectsTimer > this.data.effectsTime)
                {
                    data.EmitPowerEffect(transform.position, currentPower);
                    effectsTimer = 0;
                }
            }
            
            // Damage each frame is currentDamage * deltaTime, e.g. 20 * 0.02 = 0.4.
            this.attachedEnemy.DoDamage(null, this.currentDamage * Time.deltaTime, DamageType.Energy);            

            effectsTimer += Time.deltaTime;

            //IF HE HAS A CHILD NODE
            if (childNode != null)
            {
                //AND HE DOESN'T HAVE A PROJECTILE
                if (lbp == null)
                {
                    // The as cast yields null if the pooled object is not a
                    // LightningBeamProjectile, which is treated as having no beam.
                    lbp = ProjectilePool.pool.GetProjectile(this.data.projectileType) as LightningBeamProjectile;
                    if (lbp != null)
                    {
                        lbp.gameObject.SetActive(true);
                    }
                }

                //SET POSITIONS
                if (this.lbp != null)
                {
                    lbp.SetPositions(this.transform.position, childNode.transform.position);
                    lbp.SetPowerLevel(this.currentPower);
                }                
            }
            else if (this.lbp != null)
            {
                // Unity's equality reports a destroyed child as null, so the beam goes back to the
                // pool and the next child gets a fresh one.
                this.lbp.Deactivate();
                this.lbp = null;
            }

            if (effectsTimer > this.data.effectsTime)
            {
                this.data.EmitPowerEffect(this.transform.position, currentPower);
                if (childNode != null)
                {
                    // The two directions point opposite ways along the link, one for each end.
                    this.data.EmitPowerEffect(this.transform.position, this.transform.position - childNode.transform.position, childNode.transform.position, childNode.transform.position - this.transform.position, currentPower);
                }
                effectsTimer = 0;
            }

            if (this.attachedEnemy.IsDead() == true)
            {
                this.OnDisable();
            }
        }

        // Power is zero here unless ReceivePower ran since the last Update, so a node that is no
        // longer fed removes itself.
        if (this.currentPower <= 0)
        {
            this.OnDisable();
        }
        
        //reset current power and allow future updates
        this.currentPower = 0;
    }

    /// <summary>
    /// Reuses an enemy's existing node or adds one, then feeds it half: power 100 and damage 20
    /// become 50 and 10.
    /// </summary>
    private void ResolveNode(BaseEnemy curTarget)
    {
        //RESOLVE CHILD NODE
        this.childNode = curTarget.gameObject.GetComponent<LightningNode>();

        //TEST IF HE DOESNT HAVE A CHILD NODE
        if (this.childNode == null)
        {
            this.childNode = curTarget.gameObject.AddComponent<LightningNode>();
            this.childNode.SetData(this.data);
        }

        //IF THE NODE IS STILL NULL, WE CAN GET OUT
        if (this.childNode != null)
        {
            this.childNode.ReceivePower(this.currentPower / 2, this.currentDamage / 2);
        }
    }

    /// <summary>
    /// Halves pass down the whole chain on one call: 100 becomes 50, then 25, so each link is
    /// weaker than the one before.
    /// </summary>
    public void ReceivePower(float power, float damage)
    {
        if (this.childNode != null)
        {
            this.currentDamage = damage;
            this.currentPower = power;
            this.childNode.ReceivePower(power / 2, damage / 2);
        }
        else
        {
            this.currentDamage = damage;
            this.currentPower = power;
        }
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so the rest of Update still runs. Update calls
    /// this on player death, enemy death or zero power, and Unity calls it when the component is
    /// disabled.
    /// </summary>
    void OnDisable()
    {
        //GET RID OF PROJECTILE
        if (this.lbp != null) { this.lbp.Deactivate(); }

        //GET RID OF COMPONENT

        Destroy(this);
        this.destroyed = true;
    }
}
