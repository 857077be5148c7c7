/*
 * Emits an EffectsItem, looked up by tag, once when enabled. It then keeps re-emitting at random
 * intervals for repeatTime seconds before turning off either its GameObject or just this
 * component.
 */
using UnityEngine;

public class PlayEffectsItemOnEnable : MonoBehaviour {

    [MinMaxSlider(0, 1)]
    public Vector2 timeBetweenEffectRange = new Vector2(0.1f, 0.2f);

    public string effectItemTag;

    protected EffectsItem effectItem;

    public bool disableAfterwards = true;

    public float repeatTime = 0;
    /// <summary>
    /// Starts at 0, so Update also emits on its first frame, right after the OnEnable emission.
    /// </summary>
    float effectTimer = 0;

	void Start () {
	
	}
	
	void OnEnable()
    {
        if (this.effectItemTag != string.Empty)
            {
                if (EffectsController.effectscontroller.GetParticleByID(this.effectItemTag) != null)
                {
                    this.effectItem = EffectsController.effectscontroller.GetParticleByID(this.effectItemTag);
                }
            }

            effectItem.Emit(transform.position, transform.forward, 1, true);
    }

    void Update()
    {
        if (repeatTime > 0)
        {
            // repeatTime is counted down in place and never restored, so once it reaches 0 a later
            // re-enable emits once and then switches off on the next Update.
            repeatTime -= Time.deltaTime;

            effectTimer -= Time.deltaTime;

            if (effectTimer < 0)
            {
                // With a range of 0.1 to 0.2 and repeatTime 1, this gives about 5 to 10 further
                // emissions.
                effectTimer = Random.Range(timeBetweenEffectRange.x, timeBetweenEffectRange.y);
                effectItem.Emit(transform.position, transform.forward, 1, true);
            }
        }
        else
        {
            if (disableAfterwards)
                gameObject.SetActive(false);
            else
                this.enabled = false;
        }
    }

}
