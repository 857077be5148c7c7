using UnityEngine;

public class RemoveImmortalFromEnemyOnFlag : MonoBehaviour {
	
	public BuildingSection[] sections;
	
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
			for(int i = 0; i < sections.Length; i++)
			{
				sections[i].EnableCollider();
			}
			this.gameObject.SetActive(false);
		}
	}
}
