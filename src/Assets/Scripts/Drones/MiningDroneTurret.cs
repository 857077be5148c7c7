using UnityEngine;

public class MiningDroneTurret : MiningLaser, ITargetable, IDrone
{

	[Header("Drone Stuff, Important.")]
	public GameObject drone;
	protected MiningDrone mdscript; //great name, this means Mining Drone Script btw
	private Transform miningDroneTransform;
	
	
	//the place where the drone is when it isn't mining
	private Transform idlePosition;

	private float lastTimeSet;

	//you're out of range or not charged.  CLEAR.
	public void clearTarget()
	{
		isActivelyFiring = false;
	}

	public void setFading(float newAimTimer, float newAimTime)
	{
	}

	public override float GetTurretDamage()
	{
		return turretDamage;
	}

	public void setRoid(Asteroid roid)
	{
		if (roid.isdead)
		{
			if (attacking == roid)
			{
				attacking.DeRegisterWeapon(this);
				
			}
			return;
		}

		if (Time.timeSinceLevelLoad - this.lastTimeSet > 0.2f)
		{
			this.lastTimeSet = Time.timeSinceLevelLoad;
			if (attacking != null && attacking != roid)
			{
				attacking.DeRegisterWeapon(this);
			}

			if ((attacking == null) || (attacking != null && attacking != roid))
			{
				attacking = roid;
				roid.RegisterWeapon(this);
				isActivelyFiring = true;
			}
		}
	}

	public void setTarget(GameObject gameObject)
	{
	}

	//enables the weapon to begin showing effects.
	public bool AttackSet()
	{
		if (attacking != null)
		{
			return true;
		}
		else 
		{
			return false;
		}
	}

	// Use this for initialization
	void Start ()
	{
		drone = (GameObject)GameObject.Instantiate(drone);
		drone.transform.position = this.idlePosition.position;
		turretDamage *= LootboxController.instance.GetBonusValue(LootboxBonusType.MiningLaserPower);
		mdscript = drone.GetComponentInChildren<MiningDrone>();
		
		
		
		
		
		mdscript.droneIdlePosition = this.idlePosition;
		
		
		
		mdscript.SetMiningDroidTurret(this);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!isActivelyFiring && attacking != null)
		{
			attacking.DeRegisterWeapon(this);
			attacking = null;
			
		}
	}
	
	public override void Target(BaseEnemy enem)
	{
	}

	public void CleanUp()
	{
		Destroy(drone.gameObject.GetComponent<DroneMovement>().target.gameObject);
		Destroy(drone.gameObject);
	}
	
	public void SetIdlePosition(Transform idle)
	{
		idlePosition = idle;
	}
}
