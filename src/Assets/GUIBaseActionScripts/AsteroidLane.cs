/*
 * Builds a fixed pool of inactive lane asteroids once at start. A coroutine then raises a spawn
 * request with a random count at random intervals. The next Update not blocked by the story takes
 * up to that many inactive pool members and gives each a big or small data set and a random point
 * around the lane. It activates each one only if AsteroidPositionOK accepts it within five tries.
 * CheckLanes fills three parallel lists, and AsteroidPositionOK reads them by the same index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AsteroidLane : MonoBehaviour {
	public GameObject[] asteroidsToUse;
	protected LaneRoid[] roids;
	public WarpkeyLaneRoid warpkey;
	public LaneRoidData bigRoid;
	public LaneRoidData smallRoid;
	public float minQuantity = 1;
	public float maxQuantity = 5;
	public int roidsToInstantiate;
	public float minSpawnTime;
	public float maxSpawnTime;
	public int maxSpawnDistance = 7;

	bool spawnroids;
	int spawnquantity;

	GameObject initiated;
	List<Vector3> activePositions;
	List<float> activeSpeeds;
	List<float> activeSize;

	LaneRoid[] freeRoids;
	Vector3 dist;
	Vector3 roidCheckPos;
	// Use this for initialization
	void Start () {
		roids = new LaneRoid[roidsToInstantiate];
		// Counting down fills roids from the last index to zero. A prefab without a LaneRoid
		// leaves a null slot, which later loops skip. The public count ends at zero.
		while(roidsToInstantiate > 0) {
			roidsToInstantiate--;
			initiated = (GameObject)Instantiate(asteroidsToUse[Random.Range(0, asteroidsToUse.Length)]);
			initiated.SetActive(false);
			LaneRoid temporary = initiated.GetComponent<LaneRoid>();
			if(temporary != null) {
				roids[roidsToInstantiate] = temporary;
			}
		}
		activePositions = new List<Vector3>();
		activeSpeeds = new List<float>();
		activeSize = new List<float>();

		StartCoroutine(SpawnerCoRoutine());
	}
	
	// Update is called once per frame
	void Update () {
		if(StoryController.controller.BusyWithStory()) {
			return;
		}

		if(spawnroids) {
			int count = 0;
			// Sized to the request, but count can end smaller when fewer pool members are
			// inactive; only the first count entries are used.
			freeRoids = new LaneRoid[spawnquantity];
			for(int i = 0; i < roids.Length; i++) {
				if(roids[i] != null) {
					if(roids[i].active == false) {
						freeRoids[count] = roids[i];
						count++;
						if(count == spawnquantity) {
							break;
						}
					}
				}
			}

			for (int i = 0; i < count; i++) {
				// The unit-disc point is moved from XY to XZ, so the spawn lies on the horizontal
				// plane within maxSpawnDistance of the lane.
				dist = Random.insideUnitCircle * maxSpawnDistance;
				dist = new Vector3(dist.x, 0, dist.y);
				if(Random.value > .5f) {
					freeRoids[i].info = bigRoid;
				} else {
					freeRoids[i].info = smallRoid;
				}
				int attempts = 5;
				CheckLanes();
				bool shouldactivate = false;
				// The position stays fixed across attempts, but each Initiate rerolls speed and
				// scale, so a retry can pass where a faster or larger roll failed. After five
				// failures the asteroid stays inactive and free for a later request.
				do {
					freeRoids[i].Initiate(transform.position + dist);
					if(AsteroidPositionOK(freeRoids[i].transform.position, freeRoids[i].Speed(), freeRoids[i].Scale() * freeRoids[i].info.maxSize)) {
						shouldactivate = true;
						break;
					}
					attempts--;
				} while(attempts > 0);
				if(shouldactivate) {
					freeRoids[i].Activate();					
				}
			}
			spawnroids = false;
		}
	}

	/// <summary>
	/// Each object occupies a z band of 1.5 times its size on either side, so size 2 at z 0 spans
	/// -3 to 3. An active object that is faster than the candidate is skipped. Otherwise, if the
	/// bands overlap under strict edge comparisons, the candidate is rejected when its time to
	/// cross twice the end distance is below the other's time to reach the end. Example: lane at x
	/// -10 gives an end of 10 and a crossing of 20. A candidate at speed 4 needs 5. An active
	/// object at x -2 with speed 2 needs 6, so the candidate is rejected.
	/// </summary>
	bool AsteroidPositionOK(Vector3 position, float speed, float size) {
		float endingpos = 0;
		endingpos = -transform.position.x;
		float distanceToClear = endingpos * 2;
		float zMinDist = position.z - ((3 * size) / 2);
		float zMaxDist2 = position.z + ((3 * size) / 2);
		for(int k = 0; k < activePositions.Count; k++) {
			//the distance to clear is double the "despawn" distance aka the left side of the screen
			roidCheckPos = activePositions[k];
			float actSpeed = activeSpeeds[k];
			//this speed comparison means that the larva of this size
			//will definitely clear the distance g to h and move on,
			//as he is slower than the competition
			//yet anything above here is right out
			if(speed < actSpeed) {
				continue;
			}
			float g = roidCheckPos.z - (3 * activeSize[k]) / 2;
			float h = roidCheckPos.z + (3 * activeSize[k]) / 2;
			bool inRange = false;
			if(zMinDist > g && zMinDist < h) {
				inRange = true;
			}
			if(!inRange && zMaxDist2 > g && zMaxDist2 < h) {
				inRange = true;
			}
			if(!inRange && g > zMinDist && g < zMaxDist2) {
				inRange = true;
			}
			if(!inRange && h > zMinDist && h < zMaxDist2) {
				inRange = true;
			}
			if(!inRange) {
				continue;
			}

			float distVsMoveArea = distanceToClear / speed;
			float actDistVSMoveArea = (endingpos - roidCheckPos.x) / actSpeed;
			if(distVsMoveArea < actDistVSMoveArea) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// The warp key, when active, is added first with its Scale alone. Pool asteroids use Scale
	/// times maxSize to match the candidate's size argument. All three lists grow in step.
	/// </summary>
	void CheckLanes() {
		activePositions.Clear();
		activeSize.Clear();
		activeSpeeds.Clear();
			if(warpkey.active) {
				activePositions.Add(warpkey.transform.position);
				activeSize.Add(warpkey.Scale());
				activeSpeeds.Add(warpkey.Speed());
			}
		for(int i = 0; i < roids.Length; i++) {
			if (roids[i] != null && roids[i].active == true) {
				activePositions.Add(roids[i].transform.position);
				activeSpeeds.Add(roids[i].Speed());
				activeSize.Add(roids[i].Scale() * roids[i].info.maxSize);
			}
		}
	}
	
	/// <summary>
	/// A new value replaces any request Update has not consumed yet. With the defaults 1 and 5, the
	/// float range 1 to 6 is truncated to give 1 to 5, and 6 only at the exact top edge.
	/// </summary>
	IEnumerator SpawnerCoRoutine() {
		while(true) {
			yield return new WaitForSeconds(Random.Range(minSpawnTime, maxSpawnTime));
			spawnroids = true;
			spawnquantity = (int)Random.Range(minQuantity, maxQuantity + 1);
		}
	}
}
