/*
 * Keeps the names of completed match-3 FUEs as a list without duplicates; Update and Apply only
 * call the empty base methods.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class FUEData : BaseData
{
    public List<string> match3FUEs = new List<string>();


    public override void Apply()
    {
        base.Apply();
    }

    public override void Update()
    {
        base.Update();
    }

    public void SaveFue(string fue)
    {
        // The Contains check keeps each name once, so the single Remove in ResetFue clears it
        // fully.
        if (!match3FUEs.Contains(fue))
            match3FUEs.Add(fue);
    }
    public bool IsFueCompleted(string name)
    {
        return match3FUEs.Contains(name);
    }

    public void ResetFue(string name)
    {
        match3FUEs.Remove(name);
    }

    public void ResetAllFue()
    {
        match3FUEs.Clear();
    }
}
