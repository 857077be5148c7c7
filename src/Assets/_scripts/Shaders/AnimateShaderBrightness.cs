/*
 * Once activated, samples a curve over animationTime and writes it to one float property of a
 * single renderer's material.
 */
using UnityEngine;

public class AnimateShaderBrightness : MonoBehaviour
{
	public MeshRenderer mesh;
	private Material material;
	public string materialVariable;
	public AnimationCurve animationCurve;
	public float animationTime = 5;
	
	private float timer;
	
	private bool active;
	
	void Start ()
	{
		material = mesh.material;
	}
	
	void Update ()
	{
		if(active)
		{
			material.SetFloat(materialVariable,animationCurve.Evaluate(timer / animationTime));
			if(timer > animationTime)
			{
				// This disables the whole component and never resets the timer, so calling
				// ActivateShaderAnimation later does not replay the animation.
				this.enabled = false;
			}
			timer += Time.deltaTime;
		}
	}
	
	public void ActivateShaderAnimation()
	{
		active = true;
	}
}
