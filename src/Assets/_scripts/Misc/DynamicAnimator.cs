/*
 * Replays particle systems, audio sources and shader brightness pulses, each on its own timer.
 * Each item waits initialTimeOffset after the component is enabled, plays, and then repeats every
 * timeBetweenPlays. OnEnable resets every timer and caches the material of each emit item. Update
 * advances the timers and triggers playback. Emit items run as a coroutine that drives
 * "_Brightness" along a curve.
 */
using UnityEngine;
using System.Collections;

public class DynamicAnimator : MonoBehaviour
{
	public ParticleItem[] ParticleItems;
	public SoundItem[] SoundItems;
	public EmitItem[] EmitItems;
	
	void OnEnable()
	{
		// The items are structs, so fields are written through the array index; writing to a local
		// copy would be lost.
		for(int i = 0; i < ParticleItems.Length; i ++)
		{
			ParticleItems[i].initialPlay = false;
			ParticleItems[i].playTimer = 0;
		}
		for(int i = 0; i < SoundItems.Length; i ++)
		{
			SoundItems[i].initialPlay = false;
			SoundItems[i].playTimer = 0;
		}
		for(int i = 0; i < EmitItems.Length; i ++)
		{
			EmitItems[i].initialPlay = false;
			EmitItems[i].playTimer = 0;
			// Reading Renderer.material gives this renderer its own material instance, so the
			// brightness pulses do not spread to other objects that share the asset.
			EmitItems[i].mat = EmitItems[i].go.GetComponent<Renderer>().material;
		}
	}
	
	
	void Update ()
	{
		for(int i = 0; i < ParticleItems.Length; i ++)
		{
			ParticleItems[i].playTimer += Time.deltaTime;
			// Example: with offset 1 and interval 3, the first play comes once the timer passes 1
			// s, and later plays come every 3 s after that.
			if((ParticleItems[i].playTimer > ParticleItems[i].initialTimeOffset && ParticleItems[i].initialPlay == false)
				 || (ParticleItems[i].playTimer > ParticleItems[i].timeBetweenPlays && ParticleItems[i].initialPlay == true))
			{
				ParticleItems[i].ps.Play();
				// The timer is reset to zero rather than reduced by the threshold, so time left
				// over past the threshold is dropped and intervals run slightly long.
				ParticleItems[i].playTimer = 0;
				if(ParticleItems[i].initialPlay == false)
				{
					ParticleItems[i].initialPlay = true;
				}
			}
		}
		for(int i = 0; i < SoundItems.Length; i ++)
		{
			SoundItems[i].playTimer += Time.deltaTime;
			if((SoundItems[i].playTimer > SoundItems[i].initialTimeOffset && SoundItems[i].initialPlay == false)
				 || (SoundItems[i].playTimer > SoundItems[i].timeBetweenPlays && SoundItems[i].initialPlay == true))
			{
				SoundItems[i].source.Play();
				SoundItems[i].playTimer = 0;
				if(SoundItems[i].initialPlay == false)
				{
					SoundItems[i].initialPlay = true;
				}
			}
		}
		for(int i = 0; i < EmitItems.Length; i ++)
		{
			EmitItems[i].playTimer += Time.deltaTime;
			if((EmitItems[i].playTimer > EmitItems[i].initialTimeOffset && EmitItems[i].initialPlay == false)
				 || (EmitItems[i].playTimer > EmitItems[i].timeBetweenPlays && EmitItems[i].initialPlay == true))
			{
				EmitItems[i].playTimer = 0;
				// The struct is passed by value, so the coroutine's effectTimer stays in its copy.
				// The material reference is shared, so if lengthOfPlay exceeds timeBetweenPlays,
				// overlapping runs write the same material.
				StartCoroutine(PlayEmitEffect(EmitItems[i]));
				if(EmitItems[i].initialPlay == false)
				{
					EmitItems[i].initialPlay = true;
				}
			}
		}
	}
	
	IEnumerator PlayEmitEffect(EmitItem item)
	{
		item.effectTimer = 0;
		while(item.effectTimer < item.lengthOfPlay)
		{
			item.effectTimer += Time.deltaTime;
			// The timer divided by lengthOfPlay gives normalized time from 0 toward 1; the last
			// frame can step slightly past 1.
			item.mat.SetFloat("_Brightness",item.brightnessCurve.Evaluate(item.effectTimer / item.lengthOfPlay));
			yield return null;
		}
	}
	
	[System.Serializable]
	public struct EmitItem
	{
		public GameObject go;
		
		public float initialTimeOffset;
		public float timeBetweenPlays;
		public float lengthOfPlay;
		
		public AnimationCurve brightnessCurve;
		
		[HideInInspector]
		public float playTimer, effectTimer;
		[HideInInspector]
		public bool initialPlay;
		[HideInInspector]
		public Material mat;
	}
	
	[System.Serializable]
	public struct ParticleItem
	{
		public ParticleSystem ps;
		
		public float initialTimeOffset;
		public float timeBetweenPlays;
		
		[HideInInspector]
		public float playTimer;
		[HideInInspector]
		public bool initialPlay;
	}
	
	[System.Serializable]
	public struct SoundItem
	{
		public AudioSource source;
		
		public float initialTimeOffset;
		public float timeBetweenPlays;
		
		public bool loopSound;
		public float loopTimeLength;
		
		[HideInInspector]
		public float playTimer,loopTimer;
		[HideInInspector]
		public bool initialPlay;
	}
}
