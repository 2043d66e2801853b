/*
 * A Unity property attribute that carries up to three names given by the caller (a path, a bundle
 * name and an asset name), plus three public asset fields that the constructors leave unset.
 */
using UnityEngine;

public class AssetPathAttribute : PropertyAttribute
{
    public string propertyPath;
    public string propertyBundleName;
    public string propertyAssetName;

    public string assetPath;
    public string assetBundleName;
    public string assetName;

    /// <summary>
    /// Leaves every field null, unlike the other constructors, which fill omitted names with empty
    /// strings.
    /// </summary>
    public AssetPathAttribute() { }

    public AssetPathAttribute(string propertyPath, string propertyBundleName, string propertyAssetName)
    {
        this.propertyBundleName = propertyBundleName;
        this.propertyAssetName = propertyAssetName;
        this.propertyPath = propertyPath;
    }

    public AssetPathAttribute(string propertyPath, string propertyBundleName)
    {
        this.propertyPath = propertyPath;
        this.propertyBundleName = propertyBundleName;
        this.propertyAssetName = string.Empty;
    }

    public AssetPathAttribute(string propertyPath)
    {
        this.propertyPath = propertyPath;
        this.propertyBundleName = string.Empty;
        this.propertyAssetName = string.Empty;
    }
}
