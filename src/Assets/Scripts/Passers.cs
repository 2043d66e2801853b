/*
 * Settings data read by PassersController. Each passer entry pairs a character name with idle
 * actions picked at random.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Settings of the passers-by (Resources "Passers"): who may walk through the farm, where they appear, their idles.
public class Passers : ScriptableObject
{
    [Serializable]
    public class PassersData
    {
        [Serializable]
        public class IdleActionData
        {
            public string name;
        }

        public string characterName;
        public List<IdleActionData> idleActions = new List<IdleActionData>();

        public bool CanGetRandomAction()
        {
            return idleActions.Count > 0;
        }

        public IdleActionData GetRandomAction()
        {
            // Unity's int Random.Range excludes the maximum, so any index from 0 to Count-1 can
            // come out. Call only when CanGetRandomAction is true, since an empty list has no
            // index.
            return idleActions[UnityEngine.Random.Range(0, idleActions.Count)];
        }
    }

    public int maxPassers = 2;
    public float spawnInterval = 30f;
    public List<string> spawnPoints = new List<string>();
    public List<PassersData> passers = new List<PassersData>();
}
