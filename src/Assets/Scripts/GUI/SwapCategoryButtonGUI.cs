/*
 * Click handler that switches the linked cosmetics screen to the category set on this button.
 */
using UnityEngine;

public class SwapCategoryButtonGUI : MonoBehaviour
{
    public CosmeticGUI cosmeticGUI;
    public CosmeticType cosmeticCategory;

    public void Clicked()
    {
        cosmeticGUI.SwapCosmeticPanels(cosmeticCategory);
    }
}
