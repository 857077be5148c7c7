/*
 * Collects every EffectsItem under this object and builds the reverse index, which lists for each
 * particle system named in some item's allParticles the items that use it. BuildList fills a
 * Dictionary first, then copies it into the serializable effectsList with one EffectsReference per
 * particle, sorted by how many items use it. It also records the transforms of child particle
 * systems that no item references. The public lists change only when BuildList is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class EffectsLister : MonoBehaviour {

    [System.Serializable]
    public class EffectsReference : System.IComparable<EffectsReference>{

        public string EffectsName;
        public ParticleSystem particle;
        public EffectsItem[] effectItem;

        /// <summary>
        /// Orders by effectItem length only, ascending. A reference used by 3 items returns 1
        /// against one used by 1 item, so it sorts after it, and a null other sorts first.
        /// </summary>
        public int CompareTo(EffectsReference other) {
            if (other == null)
                return 1;

            if (this.effectItem.Length > other.effectItem.Length)
                return 1;

            if (this.effectItem.Length == other.effectItem.Length)
                return 0;

            else
                return -1;
        }

    }


    public List<EffectsReference> effectsList;

    public List<Transform> unusedEffects;

    Dictionary<ParticleSystem, List<EffectsItem>> donkeylist;

    public void BuildList()
    {
        // Each call starts from a fresh dictionary, so results from earlier calls are discarded.
        donkeylist = new Dictionary<ParticleSystem, List<EffectsItem>>();
        EffectsItem[] effectItem = GetComponentsInChildren<EffectsItem>();
        for (int i = 0; i < effectItem.Length; i++)
        {
            for (int j = 0; j < effectItem[i].allParticles.Length; j++)
            {
                // An item that lists the same particle twice is added twice to that particle's
                // list.
                if (donkeylist.ContainsKey(effectItem[i].allParticles[j]))
                {
                    donkeylist[effectItem[i].allParticles[j]].Add(effectItem[i]);
                }
                else
                {
                    donkeylist.Add(effectItem[i].allParticles[j], new List<EffectsItem>());
                    donkeylist[effectItem[i].allParticles[j]].Add(effectItem[i]);
                }
            }
        }
        List<ParticleSystem> keys = new List<ParticleSystem>(donkeylist.Keys);
        effectsList = new List<EffectsReference>(keys.Count);
        for (int i = 0; i < keys.Count; i++)
        {
            EffectsReference reference = new EffectsReference();
            // The display name is taken from the particle's GameObject name.
            reference.EffectsName = keys[i].transform.name;
            reference.particle = keys[i];
            reference.effectItem = donkeylist[keys[i]].ToArray();
            effectsList.Add(reference);
        }

        effectsList.Sort();


        // Passing true includes inactive children, but the EffectsItem search above does not, so
        // particles used only by inactive items are reported as unused.
        ParticleSystem[] allParticles = GetComponentsInChildren<ParticleSystem>(true);

        unusedEffects = new List<Transform>();
        for (int i = 0; i < allParticles.Length; i++)
        {
            if (!keys.Contains(allParticles[i]))
                unusedEffects.Add(allParticles[i].transform);
        }
    }
}
