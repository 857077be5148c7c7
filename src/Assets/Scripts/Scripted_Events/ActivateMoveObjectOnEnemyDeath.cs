using UnityEngine;

public class ActivateMoveObjectOnEnemyDeath : MonoBehaviour {

	public GameObject objectToMove;

	private BaseEnemy enemy;
	// Use this for initialization
	void Start () {
		enemy = GetComponentInChildren<BaseEnemy>();
	}
	
	// Update is called once per frame
	void Update () {
		if (enemy.IsDead())
		{
			Vector3 pos = gameObject.transform.position;
			pos.y = objectToMove.transform.position.y;
			objectToMove.transform.position = pos;
			objectToMove.SetActive(true);
			this.enabled = false;
		}
	}
}
