/*
 * Shows one subsystem as an icon with three tier pips: level 1 or below lights T1, 2 lights T1 and
 * T2, and 3 or more lights all three.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LeaderboardPlayerSSItem : MonoBehaviour
{
    public Image icon;
    public Image T1;
    public Image T2;
    public Image T3;
    public Sprite onSprite;
    public Sprite offSprite;

    public void SetData(int ssID, int level)
    {
        this.T1.sprite = this.onSprite;
        this.T2.sprite = this.offSprite;
        this.T3.sprite = this.offSprite;
        if (level > 1)
        {
            this.T2.sprite = this.onSprite;
        }
        if (level > 2)
        {
            this.T3.sprite = this.onSprite;
        }
        SubSystemDataIconData subsystemIconData = MothershipGUI.instance.GetSubSystemIconData((SubSystemType)ssID);
        // Without icon data, the icon keeps its previous sprite.
        if (subsystemIconData != null)
        {
            this.icon.sprite = subsystemIconData.subSystemIcon;
        }
    }
}
