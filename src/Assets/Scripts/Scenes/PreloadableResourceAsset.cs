using UnityEngine;

// An asset taken out of the scene (Store) and loaded back from Resources on demand (Preload, then Restore).
public abstract class PreloadableResourceAsset<T> : MonoBehaviour, IPreloadable where T : Object
{
    [SerializeField] protected string _assetName;

    protected T _asset;

    public virtual bool CanLoad()
    {
        return !string.IsNullOrEmpty(_assetName);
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
        _asset = Resources.Load<T>(_assetName);
        if (restore)
        {
            Restore();
        }
        return _asset != null;
    }

    public virtual void Unload()
    {
        if (_asset != null)
        {
            Resources.UnloadAsset(_asset);
        }
        _asset = null;
    }

    public abstract void Store();

    public abstract void Restore();
}
