/*
 * While the start flag is set, the stop flag is not, the story is not busy and the warpkey lane
 * roid is inactive, counts down spawnTime. It then places the roid at a random point within
 * spawnDistance on the XZ plane around this object. Meanwhile it shows the countdown in the GUI
 * timer.
 */
using UnityEngine;

public class WarpkeyLaneRoidSpawner : MonoBehaviour
{
	public GameObject warpkeyLaneRoid;
	public float spawnDistance = 23;
	public float spawnTime = 60;
	
	public string startLaneRoidSpawnFlagString;
	private StoryFlag startLaneRoidSpawnFlag;
	
	public string stopLaneRoidSpawnFlagString;
	private StoryFlag stopLaneRoidSpawnFlag;
	
	public string TimerString;
	
	/// <summary>
	/// Starting at 60 with the default spawnTime of 60, the timer passes the threshold on the first
	/// counting frame, so the first spawn is immediate.
	/// </summary>
	private float spawnTimer = 60;
	
	private float timeleft;
	private int min;
	private int seconds;
	private int secondsCache;
	
	private GuiController gui;
	
	void Start ()
	{
		startLaneRoidSpawnFlag = StoryController.controller.findFlagByTag(startLaneRoidSpawnFlagString);
		stopLaneRoidSpawnFlag = StoryController.controller.findFlagByTag(stopLaneRoidSpawnFlagString);
		gui = GuiController.report;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The stop flag overrides everything and disables this component for good.
		if(stopLaneRoidSpawnFlag.set)
		{
			this.enabled = false;
			return;
		}
		
		// Counting happens only while the roid is inactive, so the next countdown starts after the
		// roid is hidden again.
		if(startLaneRoidSpawnFlag.set && !StoryController.controller.BusyWithStory() && !warpkeyLaneRoid.activeSelf)
		{
			gui.setTimerTitle(TimerString);
			
			spawnTimer += Time.deltaTime;
			if(spawnTimer > spawnTime)
			{
				Vector2 circle = StarMaths.randomPointInsideCircle(spawnDistance);
				Vector3 distance = new Vector3(circle.x,0,circle.y);
				
				warpkeyLaneRoid.transform.position = this.transform.position + distance;
				warpkeyLaneRoid.SetActive(true);
				
				spawnTimer = 0;
			}
			timeleft = spawnTime - spawnTimer;
			// Example: 75.4 seconds left shows as "1m 15s".
			min = (int)(timeleft / 60);
			seconds = (int)(timeleft %60);
			// The text is rewritten only when the whole second changes.
			if(seconds != secondsCache)
			{
				gui.setTimerText(min + "m " + seconds + "s");
				secondsCache = seconds;
			}
			// This block runs only while the roid is inactive, so "Active" replaces the countdown
			// only on the frame the roid spawns.
			if(warpkeyLaneRoid.activeSelf)
			{
				gui.setTimerText("Active");
			}
			
		}
	}
}
