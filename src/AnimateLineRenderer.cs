using UnityEngine;

public class AnimateLineRenderer : MonoBehaviour
{
    public LineRenderer lr;
    public Vector3 pos0Goal;
    public Vector3 pos1Goal;
    public float speed;

    Vector3 pos0;
    Vector3 pos1;

    // Start is called before the first frame update
    void Start()
    {
        pos0 = lr.GetPosition(0);
        pos1 = lr.GetPosition(1);
    }

    // Update is called once per frame
    void Update()
    {
        pos0 = Vector3.Lerp(pos0, pos0Goal, speed * Time.deltaTime);
        pos1 = Vector3.Lerp(pos1, pos1Goal, speed * Time.deltaTime);

        lr.SetPosition(0, pos0);
        lr.SetPosition(1, pos1);
    }
}
