/*
 * Declares an empty component with no fields or per-frame logic.
 */
using UnityEngine;

public class TriggerEnableObjectWhenFlagSet : MonoBehaviour
{

}
