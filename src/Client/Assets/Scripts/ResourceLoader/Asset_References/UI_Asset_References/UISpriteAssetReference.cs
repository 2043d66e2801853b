/*
 * Puts the single sprite resolved by the base asset reference into the Image on the same
 * GameObject. A missing Image or an unresolved sprite stops the load without touching the
 * component, and an error is logged only when the general settings have debug mode on.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISpriteAssetReference : BaseAssetReference
{
    public UISpriteAssetReference()
    {
    }

    public override bool NeedLoad()
    {
        return true;
    }

    public override void LoadObject()
    {
        Image component = GetComponent<Image>();
        if (component == null)
        {
            if (ResourceManager.GetGeneralSettings().DebugMode)
            {
                Debug.LogError("image component is null");
            }
            return;
        }
        Sprite assetObject = GetAssetObject<Sprite>();
        if (assetObject == null)
        {
            if (ResourceManager.GetGeneralSettings().DebugMode)
            {
                // Passing the GameObject as context lets the Unity console highlight the object
                // that failed.
                Debug.LogError("sprite is null", gameObject);
            }
            return;
        }
        component.sprite = assetObject;
    }

    public override BaseAssetReference.AssetType GetAssetType()
    {
        return AssetType.Sprite;
    }
}
