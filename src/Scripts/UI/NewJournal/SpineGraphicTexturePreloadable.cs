/*
 * Lets a SkeletonGraphic's texture be handled as a dynamically preloaded bundle asset. Store takes
 * the name of the texture currently on the graphic's material, unless a name is already set, and
 * Restore puts the loaded texture back into that material's _MainTex.
 */
using Spine.Unity;
using UnityEngine;

[RequireComponent(typeof(SkeletonGraphic))]
public class SpineGraphicTexturePreloadable : DynamicPreloadableBundleAsset<Texture>
{
    private const string MAT_TEX_PROP = "_MainTex";

    private SkeletonGraphic _graphic;

    public override void Store()
    {
        CacheComponents();
        if (string.IsNullOrEmpty(_assetName) && _graphic.material != null && _graphic.material.mainTexture != null)
        {
            _assetName = _graphic.material.mainTexture.name;
        }
    }

    public override void Restore()
    {
        // With no texture loaded, the material is left unchanged.
        if (_asset == null)
        {
            return;
        }
        CacheComponents();
        _graphic.material.SetTexture(MAT_TEX_PROP, _asset);
    }

    private void CacheComponents()
    {
        if (_graphic == null)
        {
            _graphic = GetComponent<SkeletonGraphic>();
        }
    }
}
