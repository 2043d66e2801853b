/*
 * On Start the character's state is pulled from the customization controller and passed to
 * ApplySkins. ApplySkins walks every applied skin over every item, and each item checks the item
 * type itself.
 */
using UnityEngine;

// The skin parts of a character in the scene; customization shows the applied skin of each item type.
public class CharacterCustomizer : MonoBehaviour
{
    private CharacterCustomizeItem[] _items;

    public CharacterCustomizeItem[] Items
    {
        get
        {
            // Collected once, inactive children included, because an item hidden by an earlier
            // skin must still be found to show it later; items added after the first read are not
            // seen.
            if (_items == null)
            {
                _items = GetComponentsInChildren<CharacterCustomizeItem>(true);
            }
            return _items;
        }
    }

    private void Start()
    {
        var character = GetComponentInParent<CharacterSystem.BaseCharacter>();
        if (character != null && CharactersCustomizationController.HasInstance)
        {
            var state = CharactersCustomizationController.Instance.GetCustomizationState(character.characterName);
            if (state != null)
            {
                ApplySkins(state);
            }
        }
    }

    public void ApplySkins(CharacterCustomizationState state)
    {
        foreach (var skin in state.GetAppliedSkins())
        {
            for (int i = 0; i < Items.Length; i++)
            {
                Items[i].OnChangeSkin(skin.Key, skin.Value);
            }
        }
    }
}
