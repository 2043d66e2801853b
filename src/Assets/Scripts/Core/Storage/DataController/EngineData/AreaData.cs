/*
 * Holds a list of area records with an unlock flag, key and level; Update and Apply never touch
 * the list and only log a warning when the general settings enable debug mode.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class AreaData : BaseData
{
    [Serializable]
    public struct SAreaData
    {
        public bool unlocked;
        public string key;
        public int currentLevel;
    }

    public List<SAreaData> areas = new List<SAreaData>();

    public override void Update()
    {
        if (ResourceManager.GetGeneralSettings().DebugMode)
            UnityEngine.Debug.LogWarning("smth went wrong");
    }
    public override void Apply()
    {
        if (ResourceManager.GetGeneralSettings().DebugMode)
            UnityEngine.Debug.LogWarning("smth went wrong");
    }
}
