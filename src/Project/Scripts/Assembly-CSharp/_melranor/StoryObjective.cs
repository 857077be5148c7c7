/*
 * Keeps a list of story objective lines and shows them as the objective text; completion is simply
 * the public storydone flag. The first instance becomes the static instance, and any later
 * instance destroys its own component.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoryObjective : Objective
{

    public bool storydone;
    List<string> storyobjective = new List<string>();
    public static StoryObjective instance;


    void Start()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this);
        }
    }

    public void AddObjective(string obj)
    {
        // Duplicates are ignored. RemoveObject drops the line if it is present.
        if (!storyobjective.Contains(obj))
        {
            storyobjective.Add(obj);
        }
    }

    public void RemoveObject(string obj)
    {
        storyobjective.Remove(obj);
    }

    public override string ObjectiveText()
    {
        string ss = string.Empty;

        for (int i = 0; i < storyobjective.Count; i++)
        {
            // Each line gets a fixed suffix inside a smaller size tag. Lines are joined by CRLF
            // with none after the last, and an empty list gives an empty string.
            ss = ss + storyobjective[i] + "   <size=-5>\uE132</size>";
            if (i < storyobjective.Count - 1)
            {
                ss += "\r\n";
            }
        }

        return ss;
    }

    public override bool ObjectiveComplete()
    {
        return storydone;
    }
}
