using UnityEngine;

public class SmoothCamera2D : MonoBehaviour
{
    //follow after this target and keep it centered
    public Transform target;
    //slows the cam motions down
    private Vector3 velocity = Vector3.zero;
    //how much they slow down
    public float dampTime = 0.15f;

    void Update()
    {
        if (target)
        {
            Vector3 point = GetComponent<Camera>().WorldToViewportPoint(target.position);
            Vector3 delta = target.position - GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0.5f, 0.5f, point.z));
            Vector3 destination = transform.position + delta;
            transform.position = Vector3.SmoothDamp(transform.position, destination, ref velocity, dampTime);
        }
    }
}
