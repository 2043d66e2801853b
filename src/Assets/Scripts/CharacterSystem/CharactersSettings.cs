using System;
using System.Collections.Generic;
using UnityEngine;

// The character prefabs by character name (Resources "CharactersSettings", or the "settings" bundle).
public class CharactersSettings : ScriptableObject
{
    [Serializable]
    public class CharacterPrefab
    {
        public string name;
        public GameObject prefab;
    }

    public List<CharacterPrefab> characters = new List<CharacterPrefab>();

    public GameObject GetCharacterPrefab(string characterName)
    {
        var item = characters.Find(x => x.name == characterName);
        return item != null ? item.prefab : null;
    }
}
