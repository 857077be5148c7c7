using UnityEngine;

public class DisableRendererIfFlagSet : BaseFlagWatcher
{
    public Renderer[] disableObjects;
    public bool useTimer;
    public float timer;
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
            foreach (Renderer r in disableObjects)
            {
                r.enabled = false;
            }
            gameObject.SetActive(false);
        }
    }
}
