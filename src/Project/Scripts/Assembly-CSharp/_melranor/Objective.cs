/*
 * Abstract objective base. The text is empty and the objective is never complete unless a subclass
 * overrides them.
 */
using UnityEngine;

public abstract class Objective : MonoBehaviour 
{
    public virtual string ObjectiveText()
    {
        return string.Empty;
    }

    public virtual bool ObjectiveComplete()
    {
        return false;
    }
}
