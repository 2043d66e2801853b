/*
 * Reapplies text styles when this reference loads: each TextStyleComponent on the same GameObject
 * gets ApplyStyle, in the order GetComponents returns them, and with none present loading does
 * nothing.
 */
using UnityEngine;

public class UITextMeshAssetRef : BaseAssetReference
{
    public UITextMeshAssetRef()
    {
    }

    public override BaseAssetReference.AssetType GetAssetType()
    {
        return AssetType.TextMesh;
    }

    public override void LoadObject()
    {
        foreach (TextStyleComponent textStyleComponent in base.GetComponents<TextStyleComponent>())
        {
            textStyleComponent.ApplyStyle();
        }
    }

    public override bool NeedLoad()
    {
        return true;
    }
}
