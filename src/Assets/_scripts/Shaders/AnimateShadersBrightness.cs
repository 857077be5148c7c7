/*
 * Once activated, writes the same curve value to one float property on every cached renderer
 * material, then disables itself after animationTime.
 */
using UnityEngine;

public class AnimateShadersBrightness : MonoBehaviour
{
	public MeshRenderer[] mesh;
	private Material[] material;
	public string materialVariable;
	public AnimationCurve animationCurve;
	public float animationTime = 5;
	
	private float timer;
	
	private bool active;
	
	void Start ()
	{
		material = new Material[mesh.Length];
		for(int i = 0;i < mesh.Length; i++)
		{
			material[i] = mesh[i].material;
		}
	}
	
	void Update ()
	{
		if(active)
		{
			for(int i = 0 ; i < material.Length; i++)
			{
				material[i].SetFloat(materialVariable,animationCurve.Evaluate(timer / animationTime));
			}
			
			if(timer > animationTime)
			{
				// The component is disabled while the timer is left as it is, so the animation
				// plays only once unless the timer is reset elsewhere.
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
