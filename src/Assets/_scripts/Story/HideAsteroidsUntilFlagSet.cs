/*
 * Shortly after start, hides up to asteroidsToHide asteroids and their icons. Once the inherited
 * spent state turns true, it shows them again and deactivates itself.
 */
using UnityEngine;

public class HideAsteroidsUntilFlagSet : BaseFlagWatcher
{
	public int asteroidsToHide;
	public Asteroid[] asteroidsHidden;
	private int asteroidsFound;
	void Start ()
	{
		base.Start();
		if(this.gameObject.activeInHierarchy)
		{
			this.Invoke("HideAsteroids",0.1f);
		}
	}
	
	private void HideAsteroids()
	{
		Asteroid[] ass = FindObjectsOfType<Asteroid>();
		// Example: if 10 asteroids are found and 4 are to be hidden, the first 4 in the order
		// FindObjectsOfType returns are taken.
		if(ass.Length > asteroidsToHide)
		{
			asteroidsHidden = new Asteroid[asteroidsToHide];
			asteroidsFound = asteroidsToHide;
		}
		else
		{
			asteroidsHidden = new Asteroid[ass.Length];
			asteroidsFound = ass.Length;
		}
		
		for (int i = 0; i < asteroidsFound; i ++)
		{
			asteroidsHidden[i] = ass[i];
			// The whole root object of the asteroid is deactivated, not just the object that holds
			// the Asteroid.
			ass[i].transform.root.gameObject.SetActive(false);
			ass[i].icon.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		base.Update();
		if(spent)
		{
			for (int i = 0; i < asteroidsHidden.Length; i++)
			{
				asteroidsHidden[i].transform.root.gameObject.SetActive(true);
				asteroidsHidden[i].icon.SetActive(true);
			}
			this.gameObject.SetActive(false);
		}
	}
}
