/*
 * Looks up three particle effects by ID on the shared effects controller once, at start, then
 * emits them at assigned foot or thruster transforms. Landing bursts at all four feet together, a
 * detach burst goes to one foot picked by a word key, and reaction thrust fires along one
 * thruster's forward axis. Start must run before any emit call, and each emitter does nothing when
 * its effect was not found.
 */
using UnityEngine;

public class RoidCatcher : MonoBehaviour
{
	[Header("Effect Locations")]
	public Transform Foot1Trans;
	public Transform Foot2Trans;
	public Transform Foot3Trans;
	public Transform Foot4Trans;
	public Transform ReactionThrust1Trans;
	public Transform ReactionThrust2Trans;
	public Transform ReactionThrust3Trans;
	public Transform ReactionThrust4Trans;
	[Header("Effects")]
	public string LandingEffectString;
	protected EffectsItem LandingEffect;
	public string DetachEffectString;
	protected EffectsItem DetachEffect;
	public string ReactionThrusterEffectString;
	protected EffectsItem ReactionThrusterEffect;

	// Use this for initialization
	void Start ()
	{
		// The lookup runs a second time when it succeeds. A field is filled only when the ID
		// resolves, so an unresolved effect leaves it null and its emitter is skipped.
		if (LandingEffectString != string.Empty && EffectsController.effectscontroller.GetParticleByID(LandingEffectString) != null)
		{
			LandingEffect = EffectsController.effectscontroller.GetParticleByID(LandingEffectString);

		}
		if (DetachEffectString != string.Empty && EffectsController.effectscontroller.GetParticleByID(DetachEffectString) != null)
		{
			DetachEffect = EffectsController.effectscontroller.GetParticleByID(DetachEffectString);

		}
		if (ReactionThrusterEffectString != string.Empty && EffectsController.effectscontroller.GetParticleByID(ReactionThrusterEffectString) != null)
		{
			ReactionThrusterEffect = EffectsController.effectscontroller.GetParticleByID(ReactionThrusterEffectString);

		}
	}

	private void PopLandingEffect()
	{
		if (LandingEffect != null)
		{
			// Each burst points along its foot's local up axis, so all four foot transforms must
			// be assigned whenever a landing effect exists.
			LandingEffect.Emit(Foot1Trans.position, Foot1Trans.up);
			LandingEffect.Emit(Foot2Trans.position, Foot2Trans.up);
			LandingEffect.Emit(Foot3Trans.position, Foot3Trans.up);
			LandingEffect.Emit(Foot4Trans.position, Foot4Trans.up);
		}
	}

	private void PopDetachEffect(string foot)
	{
		if (DetachEffect != null)
		{
			// Keys are the lowercase words "one" to "four". Any other value, such as "1" or "One",
			// falls back to this object's own position and up axis.
			switch(foot)
			{
				case "one":
					DetachEffect.Emit(Foot1Trans.position, Foot1Trans.up);
					break;
				case "two":
					DetachEffect.Emit(Foot2Trans.position, Foot2Trans.up);
					break;
				case "three":
					DetachEffect.Emit(Foot3Trans.position, Foot3Trans.up);
					break;
				case "four":
					DetachEffect.Emit(Foot4Trans.position, Foot4Trans.up);
					break;
					default:
					DetachEffect.Emit(this.transform.position, this.transform.up);
					break;
			}

		}
	}

	public void FireReactionThrust(string location)
	{
		if(ReactionThrusterEffect != null)
		{
			// There is no default case here, so an unknown location emits nothing. Thrust follows
			// the thruster's forward axis rather than up.
			switch(location)
			{
			case "one":
				ReactionThrusterEffect.Emit(ReactionThrust1Trans.position, ReactionThrust1Trans.forward);
				break;
			case "two":
				ReactionThrusterEffect.Emit(ReactionThrust2Trans.position, ReactionThrust2Trans.forward);
				break;
			case "three":
				ReactionThrusterEffect.Emit(ReactionThrust3Trans.position, ReactionThrust3Trans.forward);
				break;
			case "four":
				ReactionThrusterEffect.Emit(ReactionThrust4Trans.position, ReactionThrust4Trans.forward);
				break;
			}
		}
	}
}
