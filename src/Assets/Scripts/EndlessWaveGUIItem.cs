/*
 * Fills three TextMeshPro labels showing a wave item's damage, health and speed multipliers,
 * coloured by size. Each Set method picks a band from the multiplier and blends between two
 * inspector colours inside that band. It turns the result into an RGB hex string and substitutes
 * it and a percentage for the label's "*col*" and "*amount*" placeholders. Each call expects its
 * label to still hold those placeholders, since the substituted text replaces them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class EndlessWaveGUIItem : MonoBehaviour
{
    public TextMeshProUGUI title;
    public TextMeshProUGUI damage;
    public TextMeshProUGUI health;
    public TextMeshProUGUI speed;

    public Color over6000Colour;
    public Color over3000Colour;
    public Color over1000Colour;
    public Color over500Colour;
    public Color over100Colour;
    public Color under100Colour;
    public Color neutralColour;

    /// <summary>
    /// Shared by all three Set methods; each one overwrites it before use.
    /// </summary>
    private string colorStringCache;

    public void SetTitle(string waveItemTitle, int quantity)
    {
        // Quantity 3 and title "Drone" give "3x  Drone", with two spaces.
        title.text = quantity.ToString() + "x  " + waveItemTitle;
    }


    /// <summary>
    /// Bands are above 60, above 30, above 10, above 5, above 1, and 1 or less. Color.Lerp clamps
    /// its fraction to 0..1, so each band blends only between its two colours.
    /// </summary>
    public void SetDamage(float amount, bool canUseDamageMulti)
    {
        if (amount > 60)
        {
            // The fraction reaches 1 only at 160, so values above that all show over6000Colour.
            colorStringCache = ColorUtility.ToHtmlStringRGB(Color.Lerp(over3000Colour, over6000Colour, (float)(amount - 60) / 100));
        }
        else if (amount > 30)
        {
            colorStringCache = ColorUtility.ToHtmlStringRGB(Color.Lerp(over1000Colour, over3000Colour, (float)(amount - 30) / 30));
        }
        else if (amount > 10)
        {
            // For example, 20 gives (20 - 10) / 20 = 0.5, halfway between over500Colour and
            // over1000Colour.
            colorStringCache = ColorUtility.ToHtmlStringRGB(Color.Lerp(over500Colour, over1000Colour, (float)(amount - 10) / 20));
        }
        else if (amount > 5)
        {
            colorStringCache = ColorUtility.ToHtmlStringRGB(Color.Lerp(over100Colour, over500Colour, (float)(amount - 5) / 5));
        }
        else if (amount > 1)
        {
            colorStringCache = ColorUtility.ToHtmlStringRGB(Color.Lerp(neutralColour, over100Colour, (float)(amount - 1) / 4));
        }
        else
        {
            // Here the fraction is the amount itself. A value of 1 gives neutralColour, 0.5 gives
            // halfway, and 0 or less gives under100Colour.
            colorStringCache = ColorUtility.ToHtmlStringRGB(Color.Lerp(under100Colour, neutralColour, amount / 1f));
        }

        // The multiplier is shown as a percent with two decimals, so 1.3 becomes "130.00%". N2
        // uses the current culture's separators.
        if (canUseDamageMulti)
        {
            damage.text = damage.text.Replace("*col*", colorStringCache).Replace("*amount*", string.Format("{0:N2}", amount * 100) + "%");
        }
        else
        {
            // When the multiplier does not apply, the text is a fixed 100%, but the colour still
            // comes from the amount.
            damage.text = damage.text.Replace("*col*", colorStringCache).Replace("*amount*", "100%");
        }
    }

    /// <summary>
    /// Uses the same bands and fractions as SetDamage, written to the health label.
    /// </summary>
    public void SetHealth(float amount, bool canUseHealthMulti)
    {
        if (amount > 60)
        {
            colorStringCache = ColorUtility.ToHtmlStringRGB(Color.Lerp(over3000Colour, over6000Colour, (float)(amount - 60) / 100));
        }
        else if (amount > 30)
        {
            colorStringCache = ColorUtility.ToHtmlStringRGB(Color.Lerp(over1000Colour, over3000Colour, (float)(amount - 30) / 30));
        }
        else if (amount > 10)
        {
            colorStringCache = ColorUtility.ToHtmlStringRGB(Color.Lerp(over500Colour, over1000Colour, (float)(amount - 10) / 20));
        }
        else if (amount > 5)
        {
            colorStringCache = ColorUtility.ToHtmlStringRGB(Color.Lerp(over100Colour, over500Colour, (float)(amount - 5) / 5));
        }
        else if (amount > 1)
        {
            colorStringCache = ColorUtility.ToHtmlStringRGB(Color.Lerp(neutralColour, over100Colour, (float)(amount - 1) / 4));
        }
        else
        {
            colorStringCache = ColorUtility.ToHtmlStringRGB(Color.Lerp(under100Colour, neutralColour, amount / 1f));
        }

        if (canUseHealthMulti)
        {
            health.text = health.text.Replace("*col*", colorStringCache).Replace("*amount*", string.Format("{0:N2}", amount * 100) + "%");
        }
        else
        {
            health.text = health.text.Replace("*col*", colorStringCache).Replace("*amount*", "100%");
        }
    }

    /// <summary>
    /// Uses the same bands as SetDamage, written to the speed label.
    /// </summary>
    public void SetSpeed(float amount, bool canUseSpeedMulti)
    {
        if (amount > 60)
        {
            colorStringCache = ColorUtility.ToHtmlStringRGB(Color.Lerp(over3000Colour, over6000Colour, (float)(amount - 60) / 100));
        }
        else if (amount > 30)
        {
            colorStringCache = ColorUtility.ToHtmlStringRGB(Color.Lerp(over1000Colour, over3000Colour, (float)(amount - 30) / 30));
        }
        else if (amount > 10)
        {
            colorStringCache = ColorUtility.ToHtmlStringRGB(Color.Lerp(over500Colour, over1000Colour, (float)(amount - 10) / 20));
        }
        else if (amount > 5)
        {
            colorStringCache = ColorUtility.ToHtmlStringRGB(Color.Lerp(over100Colour, over500Colour, (float)(amount - 5) / 5));
        }
        else if (amount > 1)
        {
            colorStringCache = ColorUtility.ToHtmlStringRGB(Color.Lerp(neutralColour, over100Colour, (float)(amount - 1) / 4));
        }
        else
        {
            colorStringCache = ColorUtility.ToHtmlStringRGB(Color.Lerp(under100Colour, neutralColour, amount / 1f));
        }

        if (canUseSpeedMulti)
        {
            speed.text = speed.text.Replace("*col*", colorStringCache).Replace("*amount*", string.Format("{0:N2}", amount * 100) + "%");
        }
        else
        {
            // A disabled speed multiplier shows "-" rather than the 100% used for damage and
            // health.
            speed.text = speed.text.Replace("*col*", colorStringCache).Replace("*amount*", "-");
        }
    }
}
