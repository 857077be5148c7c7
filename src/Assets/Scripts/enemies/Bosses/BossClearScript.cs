using UnityEngine;

public class BossClearScript : MonoBehaviour {
	
	public float clearTime;
	float clearTimer;
	public float maxDistanceClear;
	public string asteroidEffect, mothershipTurretEffect;
	public LayerMask asteroidLayer, destructibleLayer;

	EffectsItem asteroid, mothershipTurret;
	
	void Start () {
		asteroid = EffectsController.effectscontroller.GetParticleByID (asteroidEffect);
		mothershipTurret = EffectsController.effectscontroller.GetParticleByID (mothershipTurretEffect);


		Invoke ("Kill", clearTime);			//after it has been created, send out a pulse and clear the bullets
	}
	
	// Update is called once per frame
	void Update () {
		clearTimer += Time.deltaTime;
		Collider[] colliderArray = Physics.OverlapSphere (transform.position, maxDistanceClear * (clearTimer / clearTime), (int)destructibleLayer);

		//now, look at the layers inside the layer mask and see if we have a match
		//this is subject to the possibility that we might be unable to register any collisions between a masked layer and a actual laye
		foreach (Collider collider in colliderArray) {
			if (collider.GetComponent<Asteroid> () != null) {
				//this is an asteroid
				asteroid.Emit(collider.transform.position, collider.transform.forward, 1, true);	//emit our effect
				Destroy (collider.GetComponent<Asteroid> ().icon);			//get rid of the asteroid icon in the radar
				Destroy(collider.gameObject);

			} else if (collider.CompareTag ("MothershipTurret")) {
				WeaponControl.weaponcontrol.Remove(collider.GetComponent<BaseWeapon>());		//clear our control over the weapon first
				mothershipTurret.Emit(collider.transform.position, collider.transform.forward, 1, true);	//emit our effect
				Destroy(collider.gameObject);
			}
		}
	}

	void Kill() {
		Destroy (this.gameObject);
	}
}
