/*
 * Prepares a GameObject hierarchy after loading: LoadAssets asks every BaseAssetReference in it,
 * inactive ones included, whether it needs loading and loads it, then reapplies the style of every
 * TextStyleComponent. BaseAssetReference resolves a reference with no bundle name through an
 * AssetReferenceSO resource named by the asset name.
 */
using UnityEngine;

public static class AssetRefUtils
{
    public static bool UpdateAssetInfo(ref AssetRefInfo refInfo)
    {
        return false;
    }

    public static bool FillAssetInfo(ref AssetRefInfo refInfo, UnityEngine.Object asset)
    {
        return false;
    }
}

/// <summary>
/// Wraps one asset so it can be fetched by name from the "AssetReferences" resources.
/// </summary>
public class AssetReferenceSO : ScriptableObject
{
    public Object asset;
}

public static class AssetReferenceUtils
{
    public static void LoadAssets(GameObject go)
    {
        // Passing true includes inactive children, so hidden parts of the hierarchy are prepared
        // too.
        BaseAssetReference[] assetReferences = go.GetComponentsInChildren<BaseAssetReference>(true);
        if (assetReferences != null &&
            assetReferences.Length > 0)
        {
            foreach (BaseAssetReference item in assetReferences)
            {
                if (item.NeedLoad())
                {
                    item.LoadObject();
                }
            }
        }

        // just fix textsyles
        TextStyleComponent[] styleComponents = go.GetComponentsInChildren<TextStyleComponent>(true);
        if (styleComponents != null &&
            styleComponents.Length > 0)
        {
            foreach (var item in styleComponents)
            {
                item.ApplyStyle();
            }
        }
    }
}

public abstract class BaseAssetReference : MonoBehaviour
{
    public enum AssetType
    {
        Sprite,
        TextMesh,

    }

    public RefInfo MainInfo;

    protected BaseAssetReference() {}

    public abstract bool NeedLoad();
    public abstract void LoadObject();
    public abstract AssetType GetAssetType();

    public T GetAssetObject<T>() where T : UnityEngine.Object
    {
        return GetAssetObject<T>(MainInfo);
    }

    /// <summary>
    /// An asset comes back only when bundleName is empty and assetName is set; any reference with a
    /// bundle name gives null here, and the as-cast gives null on a type mismatch.
    /// </summary>
    public T GetAssetObject<T>(RefInfo refInfo) where T : UnityEngine.Object
    {
        if (string.IsNullOrEmpty(refInfo.bundleName) && !string.IsNullOrEmpty(refInfo.assetName))
        {
            AssetReferenceSO reference = ResourceManager.GetResource<AssetReferenceSO>("AssetReferences", refInfo.assetName);
            if (reference == null)
            {
                if (ResourceManager.GetGeneralSettings().DebugMode)
                {
                    // The missing reference is logged only in DebugMode, with the GameObject as
                    // context.
                    Debug.LogError("asset is null " + refInfo.assetName, gameObject);
                }
                return null;
            }
            return reference.asset as T;
        }


        return null;
    }
}
