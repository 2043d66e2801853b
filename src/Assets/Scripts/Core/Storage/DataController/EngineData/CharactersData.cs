/*
 * Saves scene characters, the applied customization skins and pet feeding state, and rebuilds them
 * on load. Update refreshes the saved entries from live characters found by name, then replaces
 * the skin and feeding lists; LoadAllCharacters instead rebuilds the character list from every
 * character in the scene. Apply spawns one character per saved entry, then applies skins and
 * feeding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core;
using Assets.Scripts.Quests;
using CharacterSystem;
using UnityEngine;

[Serializable]
public class CharacterData : BaseData
{
    /// <summary>
    /// A class rather than a struct, so UpdateSaveCharacterByGameCharacter and AddCharactersInCache
    /// change list entries in place without writing them back.
    /// </summary>
    [Serializable]
    public class SCharacter
    {
        public string CharacterName;
        public string PrefabName;
        public bool IdleEnabled;
        public Vector3 Position;
        public Vector3 Rotation;
    }

    [Serializable]
    public struct SCustomization
    {
        public string Key;
    }

    [Serializable]
    public struct SFeedingData
    {
        public string PetKey;
        public int CooldownEnd;
        public int FeedTimes;
        public string CurFeed;
        public string PrevFeed;
        public int State;
        public int type;
    }

    /// <summary>
    /// Updated in place by Update and AddCharactersInCache, rebuilt by LoadAllCharacters and
    /// trimmed by RemoveCharacterFromCache.
    /// </summary>
    public List<SCharacter> сharacters = new List<SCharacter>();
    public List<SCustomization> customizations = new List<SCustomization>();
    public List<SFeedingData> feedings = new List<SFeedingData>();

    public override void Update()
    {
        for (int index = 0; index < сharacters.Count; index++)
        {
            var characterData = сharacters[index];            
            // A saved entry whose character is not found by name keeps its old values, because the
            // next call returns early on null.
            var chr = GameController.Instance.GetCharacterByName(characterData.CharacterName);

            UpdateSaveCharacterByGameCharacter(characterData, chr);
        }
        UpdateAppliedSkins();
        UpdateFeedingData();
    }

    public void UpdateSaveCharacterByGameCharacter(SCharacter saveCharacter, BaseCharacter gameCharacter)
    {
        if (gameCharacter == null)
            return;

        saveCharacter.Position = gameCharacter.GetPosition();
        saveCharacter.Rotation = gameCharacter.GetRotation();

        // IdleEnabled is true only when the character has an AI component and that component is
        // enabled.
        var enabled = gameCharacter.CharacterAI != null && gameCharacter.CharacterAI.IsEnabled;
        saveCharacter.IdleEnabled = enabled;
        saveCharacter.PrefabName = gameCharacter.gameObject.name;
        saveCharacter.CharacterName = gameCharacter.characterName;
    }

    public void LoadAllCharacters()
    {
        // Clearing first means characters no longer in the scene drop out of the save.
        сharacters.Clear();
        var chrList = GameController.Instance.GetAllCharacters();
        foreach (var obj in chrList)
        {
            // Null entries in the scene map are skipped.
            if (obj.Value == null)
                continue;

            var ch = new SCharacter();
            UpdateSaveCharacterByGameCharacter(ch, obj.Value);

            сharacters.Add(ch);
        }
    }

    public override void Apply()
    {
        var list = GameController.Instance.GetAllCharacters();
        for (int i = 0; i < сharacters.Count; i++)
        {
            var chrData = сharacters[i];
            if (ResourceManager.GetGeneralSettings().DebugMode)
                Debug.LogFormat("Spawning {0}", chrData.CharacterName);
            // An empty PrefabName falls back to the character name; for example, an entry named
            // "Dog" with no prefab spawns prefab "Dog".
            var prefabName = !string.IsNullOrEmpty(chrData.PrefabName) ? chrData.PrefabName : chrData.CharacterName;
            GameController.Instance.CreateCharacterInScene(chrData.CharacterName, prefabName, chrData.Position, chrData.Rotation, chrData.IdleEnabled);
        }

        ApplySkins();
        ApplyFeedingData();
    }

    private void UpdateAppliedSkins()
    {
        customizations.Clear();
        var appliedSkins = CharactersCustomizationController.Instance.GetAppliedSkins();
        foreach (var skin in appliedSkins)
        {
            customizations.Add(new SCustomization() { Key = skin });
        }
    }
    private void ApplySkins()
    {
        CharactersCustomizationController.Instance.SetAppliedSkins(customizations.Select(x => x.Key));
    }

    private void UpdateFeedingData()
    {
        // The new list is built in full before feedings is cleared, so an exception inside the
        // loop leaves the previous feeding data intact.
        var collection = new List<SFeedingData>();
        var objList = FeedingController.Instance.GetFeedableCharacters();
        foreach (var obj in objList)
        {
            if (obj == null)
                continue;
            // State and type are stored as ints and cast back to their enums in ApplyFeedingData.
            collection.Add(new SFeedingData()
            {
                PetKey = obj.PetKey,
                CooldownEnd = obj.CooldownEnd,
                FeedTimes = obj.FeedTimes,
                CurFeed = obj.CurrentFeed,
                PrevFeed = obj.PrevFeed,
                State = (int)obj.State,
                type = (int)obj.type,
            });
        }
        feedings.Clear();
        feedings.AddRange(collection);
    }
    private void ApplyFeedingData()
    {
        // Each saved record becomes a new FeedableCharacter, with its fields passed in the
        // constructor's order.
        FeedingController.Instance.SetFeedableCharacters(feedings.Select(x => new FeedableCharacter(x.PetKey, x.CooldownEnd, x.FeedTimes, x.CurFeed, x.PrevFeed, (FeedableCharacterState)x.State, (CharacterCustomizationShopItemType)x.type)));
    }
}
