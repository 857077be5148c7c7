/*
 * Points an on-screen arrow at a target. The arrow is shown only while the target is active and
 * its distance lies strictly between radiusInside and radiusOutside. Outside that ring it plays an
 * exit animation and hides the arrow 0.2 seconds later.
 */
using UnityEngine;

public class Arrow : MonoBehaviour {

	public float radiusInside;
	public float radiusOutside;
	public GameObject target;
	public GameObject arrow;
	public float rotateSpeed;

	private Animator animator;
	private Transform transformCache;
	private float distance;
	private bool isOn;
	private Vector3 relativePosCache;
	private Quaternion rotationCache;
	private float step;
	private Transform targetTransform;
	private bool targetActive;

	void Start () {
		// Starts as shown, so if the target is out of range on the first frame, the exit path runs
		// and hides the arrow.
		isOn = true;
		transformCache = transform;
		animator = GetComponent<Animator>();
	}

	public void ChangeTarget(GameObject newTarget){
		target = newTarget;
		if(newTarget!=null){
			targetTransform = target.GetComponent<Transform>();
		}
	}
	
	void Update () {
		targetActive = target != null && target.activeInHierarchy;
		if(targetTransform == null && targetActive){
			targetTransform = target.GetComponent<Transform>();
		}

		if(targetActive){
			distance = Vector3.Distance(targetTransform.position, transformCache.position);
			step = rotateSpeed * Time.deltaTime;
			// The target's y is replaced by 0, and RotateTowards limits the turn to rotateSpeed
			// degrees per second.
			relativePosCache = new Vector3(targetTransform.position.x, 0f, targetTransform.position.z) - transformCache.position;
			rotationCache = Quaternion.LookRotation(relativePosCache);
			transformCache.rotation = Quaternion.RotateTowards(transformCache.rotation, rotationCache, step);
		}
		
		if(targetActive && !isOn && distance < radiusOutside && distance > radiusInside){
			arrow.SetActive(true);
			animator.enabled = true;
			animator.SetTrigger("Entrance");
			// Cancels a pending disableArrow so that a quick return does not hide the arrow just
			// shown.
			CancelInvoke();
			isOn = true;
		}else if(isOn){
			if(!targetActive || distance < radiusInside || distance > radiusOutside){
				animator.SetTrigger("Exit");
				isOn = false;
				Invoke("disableArrow", 0.2f);
			}
		}
	}

	void disableArrow(){
		animator.enabled = false;
		arrow.SetActive(false);
	}
}
