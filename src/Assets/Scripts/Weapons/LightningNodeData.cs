/*
 * Shared lightning settings stored as a ScriptableObject: seek range, enemy layer, timings,
 * projectile type and effects for each power level. FillEffects turns the configured effect IDs
 * into EffectsItem references and must run before either EmitPowerEffect overload. Each overload
 * emits the effect of the first level whose threshold exceeds the given power, or the last effect
 * if none does.
 */
using UnityEngine;

public class LightningNodeData : ScriptableObject
{
    public string[] effectsLevelString;
    public string[] sploogeEffectsLevelString;
    public EffectsItem[] effects;
    public EffectsItem[] sploogeEffects;
    public float[] levelValues;
    public LayerMask enemyLayer;
    public float maxSeekRange;
    public WeaponType projectileType;
    public float splitTime = 0.1f;
    public float effectsTime = 0.09f;

    public LightningNodeData() 
    {
        return;
    }
    public void FillEffects()
    {
        // Each array is sized to its ID list, and each ID is looked up once through
        // EffectsController.
        this.effects = new EffectsItem[this.effectsLevelString.Length];
        this.sploogeEffects = new EffectsItem[this.sploogeEffectsLevelString.Length];
        for (int i = 0; i < this.effectsLevelString.Length; i++)
        {
            this.effects[i] = EffectsController.effectscontroller.GetParticleByID(this.effectsLevelString[i]);
        }
        for (int i = 0; i < this.sploogeEffectsLevelString.Length; i++)
        {
            this.sploogeEffects[i] = EffectsController.effectscontroller.GetParticleByID(this.sploogeEffectsLevelString[i]);
        }
    }
    public void EmitPowerEffect(Vector3 position, float powerLevel)
    {
        // Thresholds are read in order: with levelValues 10, 25, 50, power 30 picks index 2, and
        // power 60 matches none and uses the last effect. effects needs at least
        // levelValues.Length entries.
        for  (int i = 0; i < this.levelValues.Length; i++)
        {
            if (this.levelValues[i] > powerLevel)
            {
                // A null entry makes that level emit nothing, and it still returns without the
                // fallback.
                if (this.effects[i] != null)
                {
                    this.effects[i].Emit(position, Vector3.forward, 1, true);
                }
                return;
            }
        }
        if (this.effects[this.effects.Length - 1] != null)
        {
            this.effects[this.effects.Length - 1].Emit(position, Vector3.forward, 1, true);
        }
    }

    /// <summary>
    /// Uses the same level choice with the splooge set, emitting at both the exit and entrance ends
    /// of a link.
    /// </summary>
    public void EmitPowerEffect(Vector3 exitPosition, Vector3 exitDirection, Vector3 entranceLocation, Vector3 entranceDirection, float powerLevel)
    {
        for (int i = 0; i < this.levelValues.Length; i++)
        {
            if (this.levelValues[i] > powerLevel)
            {
                if (this.sploogeEffects[i] != null)
                {
                    this.sploogeEffects[i].Emit(exitPosition, exitDirection, 1, true);
                    this.sploogeEffects[i].Emit(entranceLocation, entranceDirection, 1, true);
                }
                return;
            }
        }
        // Fallback for power at or above every threshold.
        if (this.sploogeEffects[this.sploogeEffects.Length - 1] != null)
        {
            this.sploogeEffects[this.sploogeEffects.Length - 1].Emit(exitPosition, exitDirection, 1, true);
            this.sploogeEffects[this.sploogeEffects.Length - 1].Emit(entranceLocation, entranceDirection, 1, true);
        }
    }
}
