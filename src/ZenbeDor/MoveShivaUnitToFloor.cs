using UnityEngine;
using DG.Tweening;

public class MoveShivaUnitToFloor : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
		var pos = transform.position;
		
		if(pos.y <= 0.05f) {
			if(transform.position.y >= -0.05f) {
				enabled = false;
			}
		}
		
		if(Shiva.instance != null && (Vector3.Distance(Shiva.instance.transformCache.position, transform.position) < 5.0f)) {
			return;
		}
		
		transform.DOMoveY(0, 1.0f);
		
	}
}
