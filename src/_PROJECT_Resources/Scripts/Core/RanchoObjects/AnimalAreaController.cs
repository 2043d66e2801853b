/*
 * Maps string keys to AnimalAreaData built from a QuestSystem's animal area packs. Both lookups
 * return null for a missing key instead of throwing.
 */
using System.Collections.Generic;
using Assets.Scripts.Quests;
using UnityEngine;

public class AnimalAreaController
{
   public AnimalAreaData activeData;
    public Dictionary<string, AnimalAreaData> animalAreas = new Dictionary<string, AnimalAreaData>();

    public AnimalAreaData GetData(string key)
    {
        if (animalAreas.ContainsKey(key))
        {
             return animalAreas[key];
        }

        return null;
    }

    public bool TryGetData(string key, out AnimalAreaData data)
    {
        data = null;
        // A key present with a null value also makes this return false.
        if (animalAreas.ContainsKey(key))
        {
            data = animalAreas[key];
        }

        return data != null;
    }

    public void LoadFromQuestSystem(QuestSystem system)
    {
        foreach (KeyValuePair<string, AnimalAreaPack> pair in system.AnimalAreaPacks)
        {
           AnimalAreaData newData = new AnimalAreaData
            {
                key = pair.Key,
                questPack = pair.Value
            };
           // Dictionary.Add throws on a key already present, so loading twice into the same
           // controller fails at the first repeated pack key.
           animalAreas.Add(pair.Key, newData);
        }
    }
}
