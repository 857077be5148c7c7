/*
 * After a random delay between minTimeToEnable and maxTimeToEnable, once on Start, notifies the
 * LootboxAwardGUIEnabler and activates each listed hunter object.
 */
using UnityEngine;

public class HuntersInboundOnEnable : MonoBehaviour {

    public GameObject[] hunters;

    public float maxTimeToEnable;
    public float minTimeToEnable;

	// Use this for initialization
	void Start () {
        Invoke("EnableHunters", Random.Range(minTimeToEnable, maxTimeToEnable));
	}
	
    void EnableHunters()
    {
        FindObjectOfType<LootboxAwardGUIEnabler>().Hunters();
        for(int i = 0; i < hunters.Length; i++)
        {
            hunters[i].SetActive(true);
        }
    }

}
