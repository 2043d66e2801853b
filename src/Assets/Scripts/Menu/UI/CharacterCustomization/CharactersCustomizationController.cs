/*
 * Applied skin keys live in one list, with at most one key per character and item type, and are
 * looked up in a settings asset loaded on first use. Applying a key swaps out the previous key of
 * the same slot and redresses that character in the scene. The public call also saves and notifies
 * open windows, while SetAppliedSkins loads a saved list quietly.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core;

// The applied character skins (one per character and item type); dresses the characters in the scene.
public class CharactersCustomizationController : MonoSingleton<CharactersCustomizationController>
{
    public const string SETTINGS_NAME = "CharacterCustomizationAssetsStorage";

    private readonly List<string> _applied = new List<string>();
    private CharacterCustomizationAssetsStorage _settings;

    private CharacterCustomizationAssetsStorage Settings
    {
        get
        {
            if (_settings == null)
            {
                _settings = AssetBundlesLoader.Instance.GetCharacterCustomizationAssetsStorage(null, SETTINGS_NAME);
            }
            return _settings;
        }
    }

    public IEnumerable<string> GetAppliedSkins()
    {
        return _applied;
    }

    /// <summary>
    /// Keys go through ApplySkin, so unknown keys are dropped and a later key for the same slot
    /// replaces an earlier one.
    /// </summary>
    public void SetAppliedSkins(IEnumerable<string> keys)
    {
        _applied.Clear();
        foreach (var key in keys)
        {
            ApplySkin(key, false);
        }
    }

    public bool IsSkinApplied(string key)
    {
        return _applied.Contains(key);
    }

    public void ApplySkin(string key)
    {
        ApplySkin(key, true);
    }

    public CharacterCustomizationState GetCustomizationState(string characterName)
    {
        // Null when the settings are missing or list no skin for the character; otherwise a state
        // holding the character's applied skins.
        if (Settings == null || !Settings.skins.Exists(x => x.characterName == characterName))
        {
            return null;
        }
        var state = new CharacterCustomizationState(characterName);
        foreach (var key in _applied)
        {
            var skin = Settings.GetSkin(key);
            // Every applied key has a settings entry, since ApplySkin admits only known keys.
            if (skin.characterName == characterName)
            {
                state.SetSkin(skin.type, key);
            }
        }
        return state;
    }

    private void ApplySkin(string key, bool notify)
    {
        var skin = Settings != null ? Settings.GetSkin(key) : null;
        if (skin == null || _applied.Contains(key))
        {
            return;
        }
        var prevKey = _applied.FirstOrDefault(x =>
        {
            var other = Settings.GetSkin(x);
            return other.characterName == skin.characterName && other.type == skin.type;
        });
        // prevKey is null when the slot was empty, so nothing is removed and listeners get a null
        // previous key.
        _applied.Remove(prevKey);
        _applied.Add(key);

        // The state is never null here because the skin itself belongs to that character.
        var state = GetCustomizationState(skin.characterName);
        var character = GameController.Instance.GetCharacterByName(skin.characterName);
        if (character != null && character.CharacterCustomizer != null)
        {
            character.CharacterCustomizer.ApplySkins(state);
        }
        if (!notify)
        {
            return;
        }
        StorageController.Instance.SaveAll();
        if (UIMainController.HasInstance)
        {
            UIMainController.Instance.NotifyActiveWindows(new UICharacterCustomizationUpdatedArgs
            {
                eventType = UIEventType.CharacterCustomizationUpdated,
                characterName = skin.characterName,
                prevKey = prevKey,
                newKey = key,
                itemType = skin.type,
                state = state
            });
        }
    }
}
