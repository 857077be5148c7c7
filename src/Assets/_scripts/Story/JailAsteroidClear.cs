/*
 * ClearAsteroids finds the asteroids inside clearDistance on asteroidLayer and destroys them one
 * after another, each with an explosion effect, spaced by random delays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class JailAsteroidClear : MonoBehaviour {
	
	public float minDestroyWaitTime = 0.1f;
	public float maxDestroyWaitTime = 0.175f;
	
	public LayerMask asteroidLayer;
	
	public float clearDistance;
	
	public string EffectsTag;
	private EffectsItem explosionEffect;
	private float timer;
	
	// Use this for initialization
	void Start () {
		explosionEffect = EffectsController.effectscontroller.GetParticleByID(EffectsTag);
	}
	
	public void ClearAsteroids()
	{
		Collider[] coll = Physics.OverlapSphere(this.transform.position, clearDistance, asteroidLayer);
		Asteroid ass;
		List<Asteroid> asses = new List<Asteroid>();
		for(int i = 0; i < coll.Length; i ++)
		{
			// Colliders are mapped to the Asteroid on their root, and the list keeps an asteroid
			// with several colliders from being queued twice.
			ass = coll[i].transform.root.gameObject.GetComponent<Asteroid>();
			if(ass != null && !asses.Contains(ass))
			{
				asses.Add(ass);
				// Each asteroid waits the running timer. Three asteroids get about 0, 0.14 and
				// 0.29 s. The timer field is never reset, so later calls start from its last
				// value.
				StartCoroutine(DestroyAsteroid(ass,timer));
				timer += Random.Range(minDestroyWaitTime,maxDestroyWaitTime);
			}
		}
	}
	
	IEnumerator DestroyAsteroid(Asteroid ass, float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		
		explosionEffect.Emit(ass.transform.position, ass.transform.forward, 1, true);
		// The icon is destroyed separately from the asteroid's own object.
		Destroy(ass.icon);
		Destroy(ass.gameObject);
	}
}
