using UnityEngine;

public class EnableObjectsIfFlagSet : BaseFlagWatcher {

	public GameObject[] enableObjects;
	public bool useTimer;
	public float timer;

	// Use this for initialization
	void Start () {
		base.Start();
	}
	
	// Update is called once per frame
	void Update () {
		base.Update();
		if (spent)
		{
			if (useTimer)
			{
				timer -= Time.deltaTime;
				if (timer > 0)
				{
					return;
				}
			}

			foreach (GameObject go in enableObjects)
			{
				go.SetActive(true);
			}
			gameObject.SetActive(false);
		}
	}
}
