/*
 * Tints a Unity UI button and its attached labels and icons from a shared palette chosen by
 * buttonColour. Start builds the button's ColorBlock from that palette entry and gives the managed
 * text and images their up or disabled colour. DoStateTransition then retints them on each state
 * change before the base class fades the background. Both read ColourController.instance, and when
 * it is null the colours set in the Inspector stay as they are.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

[System.Serializable]
public class ColouredButton : Button
{
    /// <summary>
    /// Key passed to ColourController.instance.byTag to pick the palette entry for both the
    /// background and the foreground colours.
    /// </summary>
    public ColourTag buttonColour;
    public TextMeshProUGUI[] manageText;
    public Image[] manageImage;

    protected override void Start()
    {
        base.Start();
		// With no palette there is nothing to apply, so the Inspector ColorBlock and text colours
		// are kept.
		if(ColourController.instance == null)
			return;
		
        ColorBlock block = new ColorBlock();
        block.normalColor = ColourController.instance.byTag(buttonColour).buttonUp;
        block.pressedColor = ColourController.instance.byTag(buttonColour).buttonDown;
        block.disabledColor = ColourController.instance.byTag(buttonColour).buttonDisabled;
        // Highlighted reuses the up colour, so hovering does not change the background.
        block.highlightedColor = ColourController.instance.byTag(buttonColour).buttonUp;
        block.colorMultiplier = 1;
        // The base transition fades between these colours over 0.2 seconds, and a multiplier of 1
        // leaves them unscaled.
        block.fadeDuration = 0.2f;
        colors = block;
    
        if (manageText.Length > 0)
        {
            for (int i = 0; i < manageText.Length; i++)
            {
                // This only sets the first look; later changes to interactable reach the text
                // through DoStateTransition.
                if (interactable)
                {
                    manageText[i].color = ColourController.instance.byTag(buttonColour).buttonTextUp;
                }
                else
                {
                    manageText[i].color = ColourController.instance.byTag(buttonColour).buttonTextDisabled;
                }
            }
        }

        if (manageImage.Length > 0)
        {
            for (int i = 0; i < manageImage.Length; i++)
            {
                if (interactable)
                {
                    // Images take the text colours rather than the button colours, so icons match
                    // the labels.
                    manageImage[i].color = ColourController.instance.byTag(buttonColour).buttonTextUp;
                }
                else
                {
                    manageImage[i].color = ColourController.instance.byTag(buttonColour).buttonTextDisabled;
                }
            }
        }
    }

    protected override void DoStateTransition(SelectionState state, bool instant)
    {
		// Foreground colours are set before the base call. Highlighted shares the up colour with
		// Normal, and any other state falls to default and keeps its current tint.
		if(ColourController.instance != null){
			switch(state)
			{
				case SelectionState.Disabled:
					if (manageText.Length >0)
					{
						for (int i = 0; i < manageText.Length; i++)
						{
							manageText[i].color = ColourController.instance.byTag(buttonColour).buttonTextDisabled;
						}
					}

					if (manageImage.Length > 0)
					{
						for (int i = 0; i < manageImage.Length; i++)
						{
							manageImage[i].color = ColourController.instance.byTag(buttonColour).buttonTextDisabled;
						}
					}
					break;
				case SelectionState.Normal:
					if (manageText.Length >0)
					{
						for (int i = 0; i < manageText.Length; i++)
						{
							manageText[i].color = ColourController.instance.byTag(buttonColour).buttonTextUp;
						}
					}

					if (manageImage.Length > 0)
					{
						for (int i = 0; i < manageImage.Length; i++)
						{
							manageImage[i].color = ColourController.instance.byTag(buttonColour).buttonTextUp;
						}
					}
					break;
				case SelectionState.Pressed:
					if (manageText.Length >0)
					{
						for (int i = 0; i < manageText.Length; i++)
						{
							manageText[i].color = ColourController.instance.byTag(buttonColour).buttonTextDown;
						}
					}

					if (manageImage.Length >0)
					{
						for (int i = 0; i < manageImage.Length; i++)
						{
							manageImage[i].color = ColourController.instance.byTag(buttonColour).buttonTextDown;
						}
					}
					break;
				case SelectionState.Highlighted:
					if (manageText.Length >0)
					{
						for (int i = 0; i < manageText.Length; i++)
						{
							manageText[i].color = ColourController.instance.byTag(buttonColour).buttonTextUp;
						}
					}

					if (manageImage.Length >0)
					{
						for (int i = 0; i < manageImage.Length; i++)
						{
							manageImage[i].color = ColourController.instance.byTag(buttonColour).buttonTextUp;
						}
					}
					break;
				default:
					break;
			}
		}
		
        base.DoStateTransition(state, instant);
    }
}
