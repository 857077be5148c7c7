/*
 * Shows fuel and resource arrows around this object while target is within distance but farther
 * than minimumDistance. Each arrow is placed on the way to fuelTarget or resourceTarget, using the
 * offset that StarMaths.ReturnPointAtDistance gives for arrowDistance. Outside that band the exit
 * animations play and both arrows are hidden 0.2 seconds later.
 */
using UnityEngine;

public class ArrowController : MonoBehaviour
{
    public Animator[] exitAnimations;
	public float distance;
	private Transform transformCache;
	public Transform target;
	public Transform fuelTarget;
	public Transform resourceTarget;
	public float arrowDistance;
	public GameObject resourceArrow;
	public GameObject fuelArrow;
	private Transform fuelTransform;
	private Transform resourceTransform;

	public float minimumDistance;

	public bool isOn;

	private float distCache;
	private Vector3 vcache;
	void Start () {
		// Both limits are squared once so they can be compared with sqrMagnitude: a distance of 50
		// becomes 2500. After Start these fields hold squared values.
		distance = Mathf.Pow(distance, 2);
		minimumDistance = Mathf.Pow(minimumDistance, 2);
		transformCache = transform;
		fuelTransform = fuelArrow.transform;
		resourceTransform = resourceArrow.transform;
	}

	void Update () {
		distCache = (transformCache.position - target.position).sqrMagnitude;
		if(distCache < distance){
			if(distCache < minimumDistance){
				if(isOn){
					foreach(Animator anim in exitAnimations){
						anim.SetTrigger("Exit");
					}
					isOn = false;
					Invoke("turnOffArrows", 0.2f);
				}
			}else{
				if(!isOn){
					resourceArrow.SetActive(true);
					fuelArrow.SetActive(true);
					// Stops a pending turnOffArrows so arrows just shown are not hidden.
					CancelInvoke();
					isOn = true;
				}
				vcache = fuelTarget.position - transformCache.position;
				vcache = StarMaths.ReturnPointAtDistance(vcache, arrowDistance);
				fuelTransform.position = transformCache.position + vcache;
				vcache = resourceTarget.position - transformCache.position;
				vcache = StarMaths.ReturnPointAtDistance(vcache, arrowDistance);
				resourceTransform.position = transformCache.position + vcache;
			}
		}else if(isOn){
			foreach(Animator anim in exitAnimations){
				anim.SetTrigger("Exit");
			}
			isOn = false;
			Invoke("turnOffArrows", 0.2f);
		}
	}

	void turnOffArrows(){
		resourceArrow.SetActive(false);
		fuelArrow.SetActive(false);
	}
}
