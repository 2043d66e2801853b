/*
 * Swaps a Spine skeleton's texture for one loaded from an asset bundle, so the renderer shows
 * nothing until the texture is loaded. Store records the material's main texture name, a default
 * bundle name and the sorting settings. Preload hides the renderer and freezes the animation
 * before the base class loads. Restore sets the loaded texture through a MaterialPropertyBlock,
 * reapplies sorting, resumes the animation and shows the renderer, and Unload clears the block and
 * hides the renderer again.
 */
using Spine.Unity;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(SkeletonRenderer))]
public class SpineRendererTexturePreloadable : DynamicPreloadableBundleAsset<Texture>
{
    /// <summary>
    /// Unity's standard main texture property, which the property block overrides for this renderer
    /// only.
    /// </summary>
    private const string MAT_TEX_PROP = "_MainTex";
        
    /// <summary>
    /// Sorting order and layer are captured in Store and reapplied in Restore.
    /// </summary>
    [SerializeField] private int _orderInLayer;
    [SerializeField] private int _sortingLayerId;

    [SerializeField] private string _originPath;
    [SerializeField] private string _originTextureGuid;
    private Texture _originTexture;
    
    private SkeletonRenderer _skeletonRenderer;
    private MeshRenderer _meshRenderer;
    private MaterialPropertyBlock _matPropBlock;

    protected virtual string _defaultBundleName => "ui_anims";
    protected virtual string _defaultTexturesDestPath => "Assets/Prefabs/ResBundles/SpineTextures/{0}/{1}.png";

    private void Awake()
    {
        // Assets from the ui_anims bundle are loaded asynchronously.
        if (_bundleName == "ui_anims")
            _asyncLoad = true;
    }

    public override bool Preload(bool restore)
    {
        CacheComponents();
        // The renderer stays hidden and a SkeletonAnimation stays frozen from here until Restore
        // applies the loaded texture.
        _meshRenderer.enabled = false;
        if (_skeletonRenderer is SkeletonAnimation)
            (_skeletonRenderer as SkeletonAnimation).timeScale = 0f;
        return base.Preload(restore);
    }

    public override void Unload()
    {
        // workaround for preloader dispose components before enter destroy event
        if (_destroying)
        {
            // Only the property block is touched here, since the renderer components may already
            // be gone.
            if (_matPropBlock != null)
                _matPropBlock.Clear();
            base.Unload();
            return;
        }

        CacheComponents();
        _matPropBlock.Clear();
        // Passing null removes the per-renderer override from the MeshRenderer.
        _meshRenderer.SetPropertyBlock(null);
        _meshRenderer.enabled = false;
        base.Unload();
    }

    public override void Store()
    {
        CacheComponents();

        // Without a material or main texture there is nothing to record, so nothing is stored.
        if (_meshRenderer.sharedMaterial == null || _meshRenderer.sharedMaterial.mainTexture == null)
        {
            if (ResourceManager.GetGeneralSettings().DebugMode)
                Debug.LogError("[SpineRendererTexturePreloadable.Store] sharedMaterial.mainTexture is Null! " + gameObject.name, gameObject);
            return;
        }
        
        // Each field is filled only when empty, so values already set are kept on repeated Store
        // calls.
        if (_originTexture == null)
            _originTexture = _meshRenderer.sharedMaterial.mainTexture;
        if (string.IsNullOrEmpty(_assetName))
            _assetName = _originTexture.name;
        if (string.IsNullOrEmpty(_bundleName))
            _bundleName = _defaultBundleName;
        _orderInLayer = _meshRenderer.sortingOrder;
        _sortingLayerId = _meshRenderer.sortingLayerID;
    }

    public override void Restore()
    {
        // Nothing is applied until the bundle texture has loaded.
        if (_asset == null)
            return;
        CacheComponents();
        // The texture is set through the property block, so the shared material itself is not
        // changed.
        _matPropBlock.SetTexture(MAT_TEX_PROP, _asset);
        _meshRenderer.SetPropertyBlock(_matPropBlock);
        _meshRenderer.sortingOrder = _orderInLayer;
        _meshRenderer.sortingLayerID = _sortingLayerId;
        if (_skeletonRenderer is SkeletonAnimation)
            (_skeletonRenderer as SkeletonAnimation).timeScale = 1f;
        _meshRenderer.enabled = true;
    }

    /// <summary>
    /// Fetches and caches the components on first use. Preload, Unload, Store and Restore all call
    /// it, so they work in any order.
    /// </summary>
    private void CacheComponents()
    {
        if (_matPropBlock == null)
            _matPropBlock = new MaterialPropertyBlock();
        if (_meshRenderer == null)
            _meshRenderer = gameObject.GetComponent<MeshRenderer>();
        if (_skeletonRenderer == null)
            _skeletonRenderer = gameObject.GetComponent<SkeletonRenderer>();
    }
}
