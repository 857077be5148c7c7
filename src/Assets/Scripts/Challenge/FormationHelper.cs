/*
 * Generates formation offsets by repeated edge subdivision. A shape's corners come first, then the
 * midpoints of its edges, then the midpoints of the halves, and so on until quantity points exist.
 * Each Vertice holds a point and the two ends of the edge it sits on, and the queue makes the
 * process breadth-first.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FormationHelper {
    public List<Vector3> GeneratePoints(Formation formationType, float scale, int quantity) {
        List<Vector3> output = new List<Vector3>();
        // Circular returns an empty list here; a formation with no case below leaves the queue
        // empty, so Dequeue throws when quantity is above zero.
        if (formationType == Formation.Circular) {
            return output;
        }

        Queue<Vertice> points = new Queue<Vertice>();
        switch (formationType)
        {
            case Formation.Star:
                StarFormation(points);
                break;
            case Formation.Square:
                SquareFormation(points);
                break;
            case Formation.Vee:
                VeeFormation(points);
                break;
            }
    

        // Scales every seed once and marks it initial; Count stays fixed because each dequeued
        // item is enqueued again.
        for (int j = 0; j < points.Count; j++) {
            Vertice next = points.Dequeue();
            next.middle *= scale;
            next.leftneighbour *= scale;
            next.rightneighbour *= scale;
            next.initial = true;
            points.Enqueue(next);
        }

        // Square with quantity 6 and scale 1 yields the four corners, then (0,0,1), the centre of
        // the (-1,0,1) to (1,0,1) edge, then (1,0,0).
        for (int i = 0; i < quantity;i++) {

            Vertice ver = points.Dequeue();
            output.Add(ver.middle);          
            // A seed outputs its corner and then returns with its middle moved to the centre of
            // its edge; later vertices output their point and enqueue the midpoints of their two
            // halves.
            if (ver.initial) {
                ver.initial = false;
                ver.middle = (ver.leftneighbour + ver.rightneighbour) / 2;
                points.Enqueue(ver);
            } else {
                Vertice ne = new Vertice((ver.leftneighbour + ver.middle) / 2, ver.leftneighbour, ver.middle);
                points.Enqueue(ne);
                ne = new Vertice((ver.rightneighbour + ver.middle) / 2, ver.middle, ver.rightneighbour);
                points.Enqueue(ne);
            }
        }
        return output;

    }

    /// <summary>
    /// Ten seeds, each using the next outline point as its right end, so the midpoints trace the
    /// star's outline.
    /// </summary>
    void StarFormation(Queue<Vertice> points) {
        points.Enqueue(new Vertice(new Vector3(0, 0,-0.96f), new Vector3(0, 0, -0.96f), new Vector3(0.24f, 0, -0.28f), true));
        points.Enqueue(new Vertice(new Vector3(0.24f, 0, -0.28f), new Vector3(0.24f, 0, -0.28f), new Vector3(0.96f, 0, -0.28f), true));
        points.Enqueue(new Vertice(new Vector3(0.96f, 0, -0.28f), new Vector3(0.96f, 0, -0.28f), new Vector3(0.4f, 0, 0.16f), true));
        points.Enqueue(new Vertice(new Vector3(0.4f, 0, 0.16f), new Vector3(0.4f, 0, 0.16f), new Vector3(0.6f, 0, 0.84f), true));
        points.Enqueue(new Vertice(new Vector3(0.6f, 0, 0.84f), new Vector3(0.6f, 0, 0.84f), new Vector3(0, 0, 0.44f), true));
        points.Enqueue(new Vertice(new Vector3(0, 0, 0.44f), new Vector3(0, 0, 0.44f), new Vector3(-0.6f, 0, 0.84f), true));
        points.Enqueue(new Vertice(new Vector3(-0.6f, 0, 0.84f), new Vector3(-0.6f, 0, 0.84f), new Vector3(-0.4f, 0, 0.16f), true));
        points.Enqueue(new Vertice(new Vector3(-0.4f, 0, 0.16f), new Vector3(-0.4f, 0, 0.16f), new Vector3(-0.96f, 0, -0.28f), true));
        points.Enqueue(new Vertice(new Vector3(-0.96f, 0, 	-0.28f), new Vector3(-0.96f, 0, 	-0.28f), new Vector3(-0.24f, 0, 	-0.28f), true));
        points.Enqueue(new Vertice(new Vector3(-0.24f, 0,	-0.28f), new Vector3(-0.24f, 0, 	-0.28f), new Vector3(0, 0, 	-0.96f), true));
    }

    void SquareFormation(Queue<Vertice> points) {
        // Each seed's left end is the previous corner, so its first midpoint is the centre of the
        // edge leading into that corner.
        points.Enqueue(new Vertice(new Vector3(1, 0, 1), new Vector3(-1, 0, 1), new Vector3(1, 0, 1), true));
        points.Enqueue(new Vertice(new Vector3(1, 0, -1), new Vector3(1, 0, 1), new Vector3(1, 0, -1), true));
        points.Enqueue(new Vertice(new Vector3(-1, 0, -1), new Vector3(1, 0, -1), new Vector3(-1, 0, -1), true));
        points.Enqueue(new Vertice(new Vector3(-1, 0, 1), new Vector3(-1, 0, -1), new Vector3(-1, 0, 1), true));
    }

    void VeeFormation(Queue<Vertice> points) {
        // Both arms end at (0,0,1), so subdivision fills the two lines from the outer points
        // toward that tip.
        points.Enqueue(new Vertice(new Vector3(-1f, 0, 0f), new Vector3(-1f, 0, 0f), new Vector3(0f, 0, 1f), true));
        points.Enqueue(new Vertice(new Vector3(1f, 0, 0f), new Vector3(1f, 0, 0f), new Vector3(0f, 0, 1f), true));
    }
}

/// <summary>
/// Queue entry for FormationHelper; initial marks a seed whose corner has not yet been replaced by
/// its edge midpoint.
/// </summary>
public class Vertice {
    public Vector3 middle;
    public Vector3 leftneighbour;
    public Vector3 rightneighbour;
    public bool initial = false;

    public Vertice(Vector3 middle, Vector3 left, Vector3 right) {
        this.middle = middle;
        leftneighbour = left;
        rightneighbour = right;
    }

    public Vertice(Vector3 middle, Vector3 left, Vector3 right, bool initial) {
        this.middle = middle;
        leftneighbour = left;
        rightneighbour = right;
        initial = true;
    }
}
