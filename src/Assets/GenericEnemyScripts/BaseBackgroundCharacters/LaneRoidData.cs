/*
 * Shared settings for lane asteroids: speed and size limits, damage curves keyed by speed and size
 * fractions, layers, effect IDs and timings. LaneRoid fills the effects and calcdedistance at
 * runtime while they are empty.
 */
using UnityEngine;

public class LaneRoidData : ScriptableObject {
	public AnimationCurve maxVelocityVersusDamage;
	public float maxVelocity;
	public float maximumDamage;
	public float minimumSize;
	public float maxSize;
	public AnimationCurve maxSizeVersusMaxDamage;
	public int playerLayer;
	public int enemyLayer = 18;
	public float shakeFrequency;
	public float audioPlayDistance = 15;
	public EffectsItem hitEffect;
	public string hitEffectString;
	public EffectsItem gravelEffect;
	public string gravelEffectString;
	public float minGravelEffectEmitTime = .15f;
	public float maxGravelEffectEmitTime = .3f;
	public float despawnDistance;
	public float calcdedistance;
	public float maxLineLength = 10f;
}
