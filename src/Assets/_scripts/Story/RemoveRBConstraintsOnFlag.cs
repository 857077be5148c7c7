using UnityEngine;

public class RemoveRBConstraintsOnFlag : MonoBehaviour
{
	public Rigidbody affectedRigidbody;
	
	public string flagToWatch;
	protected StoryFlag flag;
	
	// Use this for initialization
	void Start ()
	{
		flag = StoryController.controller.findFlagByTag(flagToWatch);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(flag.set)
		{
			affectedRigidbody.constraints = RigidbodyConstraints.None;
			this.gameObject.SetActive(false);
		}
	}
}
