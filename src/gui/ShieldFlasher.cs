/*
 * Shows a fading shield-hit overlay. TookDamage adds the damage curve's value for the hit to
 * currentValue, and Update uses currentValue as the image alpha, lowering it by decayRate per
 * second and disabling the image once it reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;
public class ShieldFlasher : MonoBehaviour
{

    public AnimationCurve damageCurve;
    public float currentValue;
    public Color flasherColor;
    public Image flasherImage;
    public float decayRate;

    private void Update() {
        //Turn off and on the image
        //Change the color to the current value
        if (currentValue > 0f) {

            if (!(flasherImage.enabled)) {
                flasherImage.enabled = true;
            }
            currentValue -= decayRate * Time.deltaTime;

            flasherColor.a = currentValue;
            flasherImage.color = flasherColor;
        }
        else {
            if (flasherImage.enabled) {
                flasherImage.enabled = false;
            }

            if (flasherColor.a > 0f) {
                flasherColor.a = 0f;
                flasherImage.color = flasherColor;
            }
        }
    }

    internal void TookDamage(float percentage)
    {
        currentValue += damageCurve.Evaluate(percentage);
        // The cap lets stacked hits go past full alpha, which lengthens the fade: at 1.5 with
        // decayRate 1, it takes 1.5 seconds to reach zero.
        if (currentValue > 1.5f) {
            currentValue = 1.5f;
        }
    }
}
