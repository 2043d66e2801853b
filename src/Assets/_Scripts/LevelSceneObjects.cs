using System.Collections.Generic;
using UnityEngine;

// The farm scene's root objects, hidden while the match-3 scene is loaded on top of it.
public class LevelSceneObjects : MonoSingleton<LevelSceneObjects>
{
    public List<GameObject> objects = new List<GameObject>();

    public void SetAllActive(bool active)
    {
        foreach (var obj in objects)
        {
            if (obj != null)
            {
                obj.SetActive(active);
            }
        }
    }
}
