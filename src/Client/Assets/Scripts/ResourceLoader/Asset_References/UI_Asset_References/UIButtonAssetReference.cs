/*
 * Assigns loaded sprites to a Button's highlighted, pressed and disabled states when this
 * reference loads. LoadObject takes a copy of the button's SpriteState and replaces only the
 * states whose RefInfo resolves to a non-null sprite. It then writes the copy back, so a state
 * with an unresolved reference keeps the sprite the button already had.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIButtonAssetReference : BaseAssetReference
{
    public RefInfo HighLightedSpriteInfo;

    public RefInfo PressedSpriteInfo;

    public RefInfo DisabledSpriteInfo;

    public UIButtonAssetReference()
    {
    }

    public override BaseAssetReference.AssetType GetAssetType()
    {
        return AssetType.Sprite;
    }

    public override void LoadObject()
    {
        Button component = GetComponent<Button>();
        if (component == null)
        {
            if (ResourceManager.GetGeneralSettings().DebugMode)
            {
                Debug.LogError("button component is null");
            }
            return;
        }
        // SpriteState is a struct, so the edits below change only this local copy and take effect
        // when it is assigned back to the button at the end.
        SpriteState spriteState = component.spriteState;
        Sprite assetObject = GetAssetObject<Sprite>(this.HighLightedSpriteInfo);
        if (assetObject != null)
        {
            spriteState.highlightedSprite = assetObject;
        }
        Sprite pressedSprite = GetAssetObject<Sprite>(this.PressedSpriteInfo);
        if (pressedSprite != null)
        {
            spriteState.pressedSprite = pressedSprite;
        }
        Sprite disabledSprite = GetAssetObject<Sprite>(this.DisabledSpriteInfo);
        if (disabledSprite != null)
        {
            spriteState.disabledSprite = disabledSprite;
        }
        component.spriteState = spriteState;
    }

    public override bool NeedLoad()
    {
        return true;
    }
}
