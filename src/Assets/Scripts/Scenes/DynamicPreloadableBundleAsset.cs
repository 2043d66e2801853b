/*
 * Subclasses supply Store and Restore. Preload fetches the asset from an already loaded bundle and
 * by default calls Restore right after. With _asyncLoad on an active object, the fetch waits one
 * frame and Preload returns true before the asset is there. Unload only drops the reference;
 * OnDestroy sets _destroying and unloads.
 */
using System.Collections;
using UnityEngine;

// An asset taken out of the scene (Store) and loaded back from its asset bundle on demand (Preload, then Restore).
public abstract class DynamicPreloadableBundleAsset<T> : MonoBehaviour, IPreloadable where T : Object
{
    [SerializeField] protected string _bundleName;
    [SerializeField] protected string _assetName;

    protected bool _asyncLoad;
    protected bool _destroying;
    protected T _asset;

    public virtual bool CanLoad()
    {
        // Loading needs the bundle to be loaded already.
        return !string.IsNullOrEmpty(_bundleName) && !string.IsNullOrEmpty(_assetName)
            && MonoSingleton<AssetBundlesLoader>.HasInstance && MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded(_bundleName);
    }

    public bool IsLoaded()
    {
        return _asset != null;
    }

    public virtual bool Preload(bool restore = true)
    {
        if (!CanLoad())
        {
            return false;
        }
        // A coroutine needs an active object, so an inactive one loads at once even with
        // _asyncLoad set.
        if (_asyncLoad && gameObject.activeInHierarchy)
        {
            StartCoroutine(LoadNextFrame(restore));
            return true;
        }
        Load(restore);
        return _asset != null;
    }

    public virtual void Unload()
    {
        _asset = null;
    }

    public abstract void Store();

    public abstract void Restore();

    protected virtual void OnDestroy()
    {
        _destroying = true;
        Unload();
    }

    private IEnumerator LoadNextFrame(bool restore)
    {
        yield return null;
        Load(restore);
    }

    private void Load(bool restore)
    {
        _asset = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<T>(_bundleName, _assetName);
        if (restore)
        {
            Restore();
        }
    }
}
