using UnityEngine;

public class DisableObjectsIfFlagSet : BaseFlagWatcher 
{
	public GameObject[] disableObjects;
	public bool useTimer;
	public float timer;

	// Use this for initialization
	void Start () 
	{
		base.Start();
	}
	
	// Update is called once per frame
	void Update () 
	{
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

			foreach (GameObject go in disableObjects)
			{
				go.SetActive(false);
			}
			gameObject.SetActive(false);
		}
	}
}
