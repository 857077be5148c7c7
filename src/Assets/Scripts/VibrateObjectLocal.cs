/*
 * Shakes the object around its starting local position each frame by a random offset on each axis.
 */
using UnityEngine;

public class VibrateObjectLocal : MonoBehaviour
{
    [Range(0f, 1f)]
    public float vibrateIntensity;
    private Vector3 originalPosition;

    private Vector3 offset;

    void Start()
    {
        originalPosition = transform.localPosition;
    }
	
	void Update()
    {
        if(vibrateIntensity > 0f)
        {
            // Each axis offset lies within plus or minus a tenth of the intensity, so at 1 that is
            // ±0.1 units; at 0 the object stays where it last moved.
            offset.x = Random.Range(vibrateIntensity / 10f * -1f, vibrateIntensity / 10f);
            offset.y = Random.Range(vibrateIntensity / 10f * -1f, vibrateIntensity / 10f);
            offset.z = Random.Range(vibrateIntensity / 10f * -1f, vibrateIntensity / 10f);
            transform.localPosition = originalPosition + offset;
        }
    }
}
