/*
 * Whenever the panel is enabled, it recomputes overall lootbox progress as a percentage, a slider
 * value and a summary text. It then has every active objective slider reload its category.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LootboxGUIObjectivePanel : MonoBehaviour, LootboxInterface
{
    public Slider progressSlider;
    public TextMeshProUGUI progressPercentageText;
    public TextMeshProUGUI progressText;
    private LootboxController lbinstance;

    private void OnEnable()
    {
             lbinstance = LootboxController.instance;
            float percentage = (float) lbinstance.LootboxPoints() / (float)lbinstance.PointsRequiredForLootbox();
            // The cast truncates: 119 of 120 is 0.9917, shown as "99%".
            progressPercentageText.text = ((int) (percentage * 100f)).ToString() + "%";
            progressSlider.value = percentage;
            progressText.text = "Current Progress: " + lbinstance.LootboxPoints().ToString() + " / " +
                                lbinstance.PointsRequiredForLootbox().ToString() + "\r\n" +
                                "Lootboxes opened: " + lbinstance.LootboxesOpened().ToString() + "\r\n" +
                                "Elite lootboxes opened: " + lbinstance.EliteBoxesOpened().ToString() + "\r\n";

            // Only active sliders are found, so sliders under inactive parents are not refreshed.
            LootboxGUIObjectiveSlider[] sliders = FindObjectsOfType<LootboxGUIObjectiveSlider>();
            foreach (LootboxGUIObjectiveSlider slider in sliders)
            {
                slider.Load();
            }
        
    }

    public void disableMe()
    {
        gameObject.SetActive(false);
    }
}
