using UnityEngine;

public class TranslateItem : MonoBehaviour
{
    public Vector3 direction;
    public float speed = 1f;
    public bool moveDuringSpeech = true;

	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (moveDuringSpeech || !StoryController.controller.BusyWithStory())
        {
            this.gameObject.transform.position += direction * speed * Time.deltaTime;
        }
	}
}
