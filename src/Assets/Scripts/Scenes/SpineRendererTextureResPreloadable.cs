/*
 * Swaps a Spine skeleton's texture for one loaded as a resource, and returns to the original
 * texture when unloaded. Store records the material's main texture and uses its name as the asset
 * name. Restore applies the loaded texture through a MaterialPropertyBlock, and Unload sets the
 * original back the same way. With _dynamicLoad set, enabling the object loads the texture and
 * disabling it unloads it.
 */
using Spine.Unity;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(SkeletonRenderer))]
public class SpineRendererTextureResPreloadable : PreloadableResourceAsset<Texture> 
{
    private const string MAT_TEX_PROP = "_MainTex";


    /// <summary>
    /// Serialized so the original texture remains available for Unload to switch back to.
    /// </summary>
    [SerializeField] private Texture _originTexture;
    [SerializeField] private string _originPath;
    
    [SerializeField] private bool _dynamicLoad = false;

    private SkeletonRenderer _skeletonRenderer;
    private MeshRenderer _meshRenderer;
    private MaterialPropertyBlock _matPropBlock;

    private void OnEnable()
    {
        // Loads only when allowed and not already loaded, so enabling the object again does not
        // load twice.
        if (_dynamicLoad && CanLoad() && _asset == null)
            Preload(true);
    }

    private void OnDisable()
    {
        if (_dynamicLoad && _asset != null)
            Unload();
    }

    public override void Unload()
    {
        base.Unload();
        CacheComponents();
        // The property block is pointed back at the original texture, so the skeleton keeps
        // drawing after the loaded one is released.
        _matPropBlock.SetTexture(MAT_TEX_PROP, _originTexture);
        _meshRenderer.SetPropertyBlock(_matPropBlock);
    }

    public override void Store()
    {
        CacheComponents();

        _originTexture = _meshRenderer.sharedMaterial.mainTexture;
        
        // When the material has no main texture, no asset name is set.
        if (_originTexture == null)
        {
            if (ResourceManager.GetGeneralSettings().DebugMode)
                Debug.LogError("[SpineGraphicPreloadable.Store] _originTexture is Null! " + gameObject.name, gameObject);
            return;
        }
        _assetName = _originTexture.name;
    }

    public override void Restore()
    {
        // Nothing is applied until the texture has loaded.
        if (_asset == null)
            return;
        CacheComponents();
        _matPropBlock.SetTexture(MAT_TEX_PROP, _asset);
        _meshRenderer.SetPropertyBlock(_matPropBlock);
    }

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
