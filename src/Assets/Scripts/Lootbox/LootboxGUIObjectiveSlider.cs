/*
 * Shows progress for one category between the previous and the next level threshold, using
 * ShipController.control for thresholds and rewards and LootboxController for the score.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LootboxGUIObjectiveSlider : MonoBehaviour
{
    public TextMeshProUGUI title;
    public Slider progressSlider;
    public TextMeshProUGUI progressText;
    public TextMeshProUGUI earnPointsText;

    public LootboxCategory lootboxCategory;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void Load()
    {
        LootboxObjective obj = ShipController.control.GetLootboxObjectiveByType(lootboxCategory);
        this.title.text = obj.name;
        long quantity = LootboxController.instance.GetCategoryScore(lootboxCategory);
        //float percentage, i think the formula would be (value given - previous idols required) / (current idols required - previous idols required)
        int levelupQuantity = ShipController.control.CategoryLevelUpQuantityRequired(lootboxCategory);
        int levelupQuantityPrevious = ShipController.control.CategoryLevelUpPreviousQuantityRequired(lootboxCategory);
        // A zero requirement counts as complete: the slider is full, the text reads "Complete" and
        // no reward text is shown. This also avoids the division below.
        if (levelupQuantity == 0)
        {
            this.progressSlider.value = 1f;
            this.progressText.text = "Complete";
            this.earnPointsText.text = string.Empty;
        }
        else
        {
            // Progress within the current level: with previous threshold 10, next 25 and score 16,
            // the value is (16-10)/(25-10) = 0.4. Unity's Slider clamps values outside its range.
            this.progressSlider.value = ((float) quantity - (float) levelupQuantityPrevious) / ((float) levelupQuantity - (float) levelupQuantityPrevious);
            // The text shows the raw score against the next threshold, not against the level span.
            this.progressText.text = quantity.ToString() + " / " + levelupQuantity.ToString();
            this.earnPointsText.text = "+ " + ShipController.control
                .CategoryLevelupAwardPoints(lootboxCategory)
                .ToString() + " Points";
        }

    }
}
