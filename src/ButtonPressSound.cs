using UnityEngine;
using UnityEngine.UI;

public class ButtonPressSound : MonoBehaviour {

    Button butt;
    public string soundTag = "ButtonPress";

	// Use this for initialization
	void Start () 
    {
        butt = GetComponent<Button>();

        // Disable script if theres no button
        if (butt == null)
        {
            this.gameObject.SetActive(false);
            return;
        }

        // Add a listener to the button
        butt.onClick.AddListener(() => { PlaySound(soundTag); });
    }

    public void PlaySound(string sound)
    {
        AudioController.music.PlayGuiItem(sound);
    }
}
