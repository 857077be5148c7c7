using UnityEngine;

public class SetFlagOnDistributedLineOfSight : BaseFlagWatcher {
	[Tooltip("This is what layers to hit")]
	public LayerMask hitLayer;
	public float Distance;
	public Transform target;
	public bool targetPlayer = true;
	private Transform transformcache;
	private BaseEnemy basee;
	public bool enableMovementAIOnDetection=true;
	public bool enableMovementAIOnTriggerSet = true;
	public bool disableThisObjectWhenTriggered;
	public string requiredFlag;
	protected StoryFlag requiredFlagItem;
	//We will use this list to enable items that are disabled during play testing (such as enemies)
	public GameObject[] enableObjectsOnTrigger;
	public bool checkUsingRayTrace = true;
	protected int frameCheckLimit = 10;
	
	// Use this for initialization
	void Start () {
		base.Start ();
		if (targetPlayer) {
			target=SetStaticShipObject.shipTransformCache;		
		}
		transformcache = this.transform;
		if((enableMovementAIOnDetection) || (enableMovementAIOnTriggerSet)){
			basee = this.GetComponent<BaseEnemy>();
		}
		if (requiredFlag != string.Empty) {
			requiredFlagItem=StoryController.controller.findFlagByTag(requiredFlag);
		}
		
	}
	
	// Update is called once per frame
	private bool hasActivated;
	protected bool disableSelf;
	protected int currentFrame;
	void Update () {
		base.Update ();
		currentFrame++;
		if (spent) {
			if(hasActivated==false){
				if((enableMovementAIOnDetection) || (enableMovementAIOnTriggerSet)){
					if(basee){
						basee.ignoreMovementAI=false;
					}
					hasActivated=true;
					if(this.GetComponent<WaypointMovement>()){
						this.GetComponent<WaypointMovement>().enabled=false;
					}
				}else{
					if(hasActivated==false){
						hasActivated=true;
						if(disableThisObjectWhenTriggered){
							this.GetComponent<SetFlagOnDistributedLineOfSight>().enabled=false;
						}
					}
				}
			}
		}
		//Once we've checked an item, and it is NOT spent, we can check for line of sight.
		//We also do not check if we've already activated.
		if((spent==false)&&(hasActivated==false)&&(currentFrame>frameCheckLimit)) {
			currentFrame=0;
			//We first check if the required flag is empty, or already set
			if ((requiredFlag == string.Empty) || (requiredFlagItem.set == true)) {
				//With our flag setup complete, we now shoot a raycast, and determine if we 'see' something.
				if(checkUsingRayTrace){
					Physics.Raycast(transformcache.position, (target.position - transformcache.position), out hit, Distance, hitLayer,QueryTriggerInteraction.Ignore);
					if ((hit.collider != null) && (hit.collider.transform.root == target)) {
						foreach(GameObject go in enableObjectsOnTrigger){
							print ("Setting item active...");
							go.SetActive(true);
						}
						flagCache.set = triggerState;
						if (disableThisObjectWhenTriggered) {
							disableSelf=true;
						}
					}	
				}else{
					if(Vector3.Distance(transformcache.position, target.position)<Distance){
						foreach(GameObject go in enableObjectsOnTrigger){
							print ("Setting item active...");
							go.SetActive(true);
						}
						flagCache.set = triggerState;
						if (disableThisObjectWhenTriggered) {
							disableSelf=true;
						}
					}
				}
			}
		}
		//If we are spent, its safe to disable ourselves once we've been determined to be spent for a full frame
		if (disableSelf) {
			this.GetComponent<SetFlagOnDistributedLineOfSight>().enabled=false;
		}
	}
	RaycastHit hit;
}
