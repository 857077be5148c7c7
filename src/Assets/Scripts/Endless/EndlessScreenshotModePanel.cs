/*
 * While enabled, the screenshot panel sits on the back-handler stack, and closing it through that
 * stack leaves screenshot mode.
 */
using UnityEngine;

public class EndlessScreenshotModePanel : MonoBehaviour, ICloseable {
    public bool Close()
    {
        EndlessGUIController.instance.DisableScreenshotMode();
        return true;
    }
    void OnDisable()
    {
        BackHander.instance.PopOffSilently(this);
    }

    void OnEnable()
    {
        BackHander.instance.PushOntoStack(this);
    }
}
