using UnityEngine;

public class AdjustTranslateItemOnFlag : MonoBehaviour {
		
	public TranslateItem[] items;
	
	public string flagToWatch;
	protected StoryFlag flag;
	
	// Use this for initialization
	void Start () {
		flag = StoryController.controller.findFlagByTag(flagToWatch);
	}
	
	// Update is called once per frame
	void Update () {
		if(flag.set)
		{
			for(int i = 0; i < items.Length; i++)
			{
				items[i].moveDuringSpeech = true;
			}
			this.gameObject.SetActive(false);
		}
	}
}
