using UnityEngine;

public class EnableAnimationTriggerOnFlagSet : BaseFlagWatcher {

	public Animator animator;
    public string trigger;
	// Use this for initialization
	void Start () {
		base.Start();
	}
	
	// Update is called once per frame
	void Update () {
		base.Update();
		if (spent)
		{
            animator.SetTrigger(trigger);
			gameObject.SetActive(false);
		}
	}
}
