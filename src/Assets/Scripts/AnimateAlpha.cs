/*
 * Scrolls the "_AlphaMap" texture offset on the attached UI Image's material. The offset is
 * direction × elapsed game time × speed, so it drifts steadily and is left untouched while the
 * speed is zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimateAlpha : MonoBehaviour {
    public float scrollSpeedAlpha;
    public Vector2 scrollVectorAlpha;
    public float scrollSpeedTex;
    public Vector2 scrollVectorTex;

    private Image image;

    private float speed;
    private Vector2 position;

    // Use this for initialization
    void Start() {
        image = GetComponent<Image>();
        speed = 0;
    }

    // Update is called once per frame
    void Update() {
        if (scrollSpeedAlpha != 0) {
            image.material.SetTextureOffset("_AlphaMap", scrollVectorAlpha * Time.time * scrollSpeedAlpha);
        }
    }
}
