/*
 * Drives one objective progress bar: ReportPercentage sets the slider and shows the label at half
 * alpha when the value is zero or below, full alpha otherwise. The Members objects switch on and
 * off together, and isTaken is the flag GuiController uses to hand out and reclaim bars.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class ObjectiveSlider : MonoBehaviour
{
    public GameObject[] Members;
    public Slider objectiveSlider;
    public TextMeshProUGUI text;
    public bool isTaken;

    public void ReportPercentage(float percent)
    {
        objectiveSlider.value = percent;

        if(percent<=0f)
        {
            text.alpha = 0.5f;
        }
        else
        {
            if(text.alpha<1f)
            {
                text.alpha = 1f;
            }
        }
    }

    public void SetObjectiveName(string name)
    {
        text.text = name;
    }

    public void ActivateSliderMembers()
    {
        for (int i = 0; i < Members.Length; i++)
        {
            Members[i].SetActive(true);
        }
    }

    public void DeactivateSliderMembers()
    {
        for (int i = 0; i < Members.Length; i++)
        {
            Members[i].SetActive(false);
        }
    }
}
