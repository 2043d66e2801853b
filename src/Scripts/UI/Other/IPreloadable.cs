/// <summary>
/// Contract for assets that can be checked, preloaded with optional restore, and unloaded.
/// </summary>
public interface IPreloadable
{
    bool CanLoad();
    bool IsLoaded();
    bool Preload(bool restore = true);
    void Unload();
}
