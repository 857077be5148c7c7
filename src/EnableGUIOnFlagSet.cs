using UnityEngine;

public class EnableGUIOnFlagSet : BaseFlagWatcher
{
    public bool useTimer;
    public float timer;
    public GuiController guiLink;
    // Start is called before the first frame update
    void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    void Update()
    {
        base.Update();
        if (spent)
        {
            if (useTimer)
            {
                timer -= Time.deltaTime;
                if (timer > 0f) return;
            }
            guiLink.GUI3GO.SetActive(true);
            gameObject.SetActive(false);
        }
    }
}
