/*
 * Moves the object it is attached to with keyboard and mouse. The vertical and horizontal axes
 * step it along its own forward and right vectors every frame. Holding the left, right or middle
 * mouse button rotates, pans or zooms it. The three mouse modes share one mouseOrigin, recorded
 * when the button is pressed. While the button is held, the offset from that point is applied
 * again every frame, so the object keeps moving at a rate set by how far the mouse has been
 * dragged.
 */
using UnityEngine;

public class FreeMovementScript : MonoBehaviour
{
    public float turnSpeed = 2.0f;
    public float panSpeed = 1.0f;
    public float zoomSpeed = 1.0f;

    private Vector3 mouseOrigin;
    private bool isPanning;
    private bool isRotating;
    private bool isZooming;

    void Update()
    {
        if (Input.GetAxisRaw("Vertical") != 0)
        {
            // A full axis press moves 0.035 units per frame; the step is not scaled by frame time.
            transform.localPosition += transform.forward * Input.GetAxisRaw("Vertical") * 0.035f;
        }
        if (Input.GetAxisRaw("Horizontal") != 0)
        {
            transform.localPosition +=  transform.right * Input.GetAxisRaw("Horizontal") * 0.035f;
        }

        if (Input.GetMouseButtonDown(0))
        {
            mouseOrigin = Input.mousePosition;
            isRotating = true;
        }

        if (Input.GetMouseButtonDown(1))
        {
            mouseOrigin = Input.mousePosition;
            isPanning = true;
        }

        if (Input.GetMouseButtonDown(2))
        {
            mouseOrigin = Input.mousePosition;
            isZooming = true;
        }

        // Each mode ends as soon as its button is released, even if another button is still down.
        if (!Input.GetMouseButton(0)) isRotating = false;
        if (!Input.GetMouseButton(1)) isPanning = false;
        if (!Input.GetMouseButton(2)) isZooming = false;

        if (isRotating)
        {
            // The drag offset is in viewport units, so dragging right by half the screen gives
            // pos.x 0.5, which with turnSpeed 2 turns the object 1 degree per frame about world
            // up.
            Vector3 pos = Camera.main.ScreenToViewportPoint(Input.mousePosition - mouseOrigin);

            transform.RotateAround(transform.localPosition, transform.right, -pos.y * turnSpeed);
            transform.RotateAround(transform.localPosition, Vector3.up, pos.x * turnSpeed);
        }

        if (isPanning)
        {
            Vector3 pos = Camera.main.ScreenToViewportPoint(Input.mousePosition - mouseOrigin);

            Vector3 move = new Vector3(pos.x * panSpeed, pos.y * panSpeed, 0);
            transform.Translate(move, Space.Self);
        }

        if (isZooming)
        {
            Vector3 pos = Camera.main.ScreenToViewportPoint(Input.mousePosition - mouseOrigin);
            Vector3 move = pos.y * zoomSpeed * transform.forward;
            // Zoom moves along the object's own forward vector, in world space, by the vertical
            // drag.
            transform.Translate(move,Space.World);
        }
    }
}
