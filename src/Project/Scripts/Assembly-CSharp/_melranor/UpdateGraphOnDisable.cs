/*
 * On disable, waits 0.2 s, then builds a graph update from this object's collider bounds with
 * updatePhysics on and applies it to a new PointGraph.
 */
using UnityEngine;
using Pathfinding;

public class UpdateGraphOnDisable : MonoBehaviour {

	void OnDisable ()
	{
		Invoke("UpdateMesh", 0.2f);
	}

	void UpdateMesh ()
	{
		PointGraph tempgraph = new PointGraph();
		Collider Coll = gameObject.GetComponent<Collider> ();

		GraphUpdateObject Guo = new GraphUpdateObject (Coll.bounds);
		Guo.updatePhysics = true;
		tempgraph.UpdateArea (Guo);
	}
}
