/*
 * Turns its object toward vectorTarget around the world up axis, easing with Slerp at the ship's
 * turn rate. It sets its own enabled field false once the rounded z angles match and true
 * otherwise. Doit does the work and runs from Update or FixedUpdate according to updateTypeSelect.
 * setRotation(Vector3) stores a new target and sets enabled back to true.
 */
using UnityEngine;

public partial class SetRotation2D : MonoBehaviour,IRotatable
{
    public enum updateType
    {
        Update,
        FixedUpdate,
        LateUpdate
    }

    public enum axis
    {
        X,Y,Z
    }

    public updateType updateTypeSelect;
    public float rotationSpeed;
    public bool enabled;
    public Vector3 vectorTarget;

    private RotationTypes.RotationType rType;

    public axis axisSelect;
    
    void Awake()
    {
        // Awake resets the update mode to Update, overriding the inspector value.
        updateTypeSelect = updateType.Update;
        enabled = true;
    }
    void Start () 
    {

    }
    void Enter()
    {
        Doit();
    }

    void Update()
    {
        if (updateTypeSelect == (updateType.Update)) {Doit();}
    }

    void FixedUpdate()
    {
        if (updateTypeSelect == (updateType.FixedUpdate)) {Doit();}
    }

    void Doit()
    {
        SetRotation2D sr = this;

        Vector3 targetDirection = sr.transform.position - vectorTarget;
        // The angle, in degrees, comes from the x and y of the direction pointing from the target
        // to this object.
        float angle = Mathf.Atan2(targetDirection.y, targetDirection.x) * Mathf.Rad2Deg;

        Quaternion rotation = Quaternion.AngleAxis(angle, Vector3.up);

        MoveToLocation.rotation = Quaternion.Angle(transform.rotation,rotation);

        //then rotate it
        sr.transform.rotation = Quaternion.Slerp(sr.transform.rotation,rotation, Time.deltaTime * ShipController.control.ShipTurn());
        
        Vector3 differenceToRound = rotation.eulerAngles;
        if(Mathf.Round(differenceToRound.z) == Mathf.Round(sr.transform.eulerAngles.z))
        {
            enabled = false;
        }
        else
        {
            enabled = true;
        }
    }

    /// <summary>
    /// Ignores both arguments and only sets enabled to true.
    /// </summary>
    public void setRotation(Vector3 target, RotationTypes.RotationType type)
    {
       enabled = true;
    }

    public void setRotation(Vector3 target)
    {
        enabled = true;

        vectorTarget = target;
    }
}
