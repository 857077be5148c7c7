/*
 * A base component that watches up to three story flags and reports through the protected spent
 * field, which subclasses read after calling base.Update. Start looks up each enabled flag by tag
 * from StoryController and may deactivate the object straight away. Update then sets spent on
 * frames where the main flag equals triggerState and each enabled extra flag equals its own
 * trigger state.
 */
using UnityEngine;

public class BaseFlagWatcher : MonoBehaviour {

	public string flag;
	public bool triggerState;
	public bool disableIfStateAtStart;
	public bool disableIfOtherStateAtStart;

	
	[Header("Optional Must be set")]
	public bool checkOtherFlag = false;
	public string otherflag;
	public bool otherTriggerState;
	public bool disableIfOtherFlagStateMatches = false;
	
	
	[Header("2nd Optional Must be set")]
	public bool checkThirdFlag;
	public string thirdFlagTag;
	public bool thirdTriggerState;
	public bool disableIfThirdFlagStateMatches;
	
	protected bool spent;
	
	protected StoryFlag flagCache;
	protected StoryFlag otherFlage;
	protected StoryFlag thirdFlag;

	// Use this for initialization
	public virtual void Start () {
		
		
		flagCache = StoryController.controller.findFlagByTag(flag);
		if (checkOtherFlag)
		{
			otherFlage = StoryController.controller.findFlagByTag(otherflag);
			
		}

		if (checkThirdFlag)
		{
			thirdFlag = StoryController.controller.findFlagByTag(thirdFlagTag);

		}
		// An unknown main tag deactivates the object, so Update does not run while flagCache is
		// null.
		if (flagCache == null){
			
			gameObject.SetActive(false);
			
			
			
		}else{
			
			if (disableIfStateAtStart)
			{
			
				
				// With disableIfStateAtStart, a main flag already in triggerState deactivates the
				// object. It stays active only when a checked extra flag equals its trigger state
				// and that flag's disableIf...Matches option is false.
				if (flagCache.set == triggerState)
				{	
				
					if (checkOtherFlag)
					{
					
						
						if (otherFlage.set != otherTriggerState || (otherFlage.set == otherTriggerState && disableIfOtherFlagStateMatches))
						{
						
							if (checkThirdFlag)
							{
								if (thirdFlag.set != thirdTriggerState || (thirdFlag.set == thirdTriggerState && disableIfThirdFlagStateMatches))
								{
									gameObject.SetActive(false);
								}
							}else{
								gameObject.SetActive(false);
							}
						}
						
					}else{
						
						gameObject.SetActive(false);
						
					}
					
					
				}
				
			}else{
				
				
				if (disableIfOtherStateAtStart)
				{
					
					if (flagCache.set != triggerState)
					{
						gameObject.SetActive(false);
					}
					
				}
				
				
			}
			
		
		}
	}
	
	// Update is called once per frame
	public virtual void Update () {
		if (flagCache.set == triggerState && !spent)
		{
			
			if (checkOtherFlag)
			{
				
				if (otherFlage.set == otherTriggerState)
				{
					
					if (checkThirdFlag)
					{
						
						
						if (thirdFlag.set == thirdTriggerState)
						{
							spent = true;
						}
						
						
					}else{
						
						spent = true;
						
						
					}
					
					
				}
				
				
			}else{
				
				spent = true;
				
				
			}
			
			
		
		
		}else{

			// spent is worked out again every frame, so it goes back to false as soon as any
			// condition fails.
			spent = false;
		
		}
	}
}
