/*
 * Plays a curve on a named float property for several groups of materials, each group started
 * separately by index. Start caches every renderer's material, and Update samples the curve at
 * timer divided by animationTime while a group is active.
 */
using UnityEngine;

public class AnimateMultipleShadersBrightness : MonoBehaviour
{
	public shaderItem[] items;
	
	
	// Use this for initialization
	void Start ()
	{
		for(int i = 0; i < items.Length; i++)
		{
			items[i].timer = 0;
			items[i].active = false;
			
			// Materials are cached once, in Start; renderers added to the group afterwards are not
			// animated.
			items[i].material = new Material[items[i].mesh.Length];
			for(int j = 0; j < items[i].mesh.Length; j++)
			{
				items[i].material[j] = items[i].mesh[j].material;
			}
		}
	}
	
	
	// Update is called once per frame
	void Update ()
	{
		for(int i = 0; i < items.Length; i++)
		{
			if(items[i].active)
			{
				for(int j = 0; j < items[i].material.Length; j++)
				{
					items[i].material[j].SetFloat(items[i].materialVariable,items[i].animationCurve.Evaluate(items[i].timer / items[i].animationTime));
				}
				// The check comes before the increment, so the final write samples the curve
				// slightly past 1 before the group stops.
				if(items[i].timer > items[i].animationTime)
				{
					items[i].active = false;
				}
				
				items[i].timer += Time.deltaTime;
			}
		}
	}
	
	/// <summary>
	/// Restarts the group from zero even while it is already running; an out-of-range index throws.
	/// </summary>
	public void ActivateShaderAnimation(int index)
	{
		items[index].timer = 0;
		items[index].active = true;
	}
	
	[System.Serializable]
	public struct shaderItem
	{
		public MeshRenderer[] mesh;
		
		[HideInInspector]
		public Material[] material;
		public string materialVariable;
		public AnimationCurve animationCurve;
		
		public float animationTime;
		
		[HideInInspector]
		public float timer;
		[HideInInspector]
		public bool active;
	}
}
