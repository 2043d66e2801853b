/// <summary>
/// Points to an asset by bundle name, asset path and asset name.
/// </summary>
[System.Serializable]
public struct AssetRefInfo
{
    public string bundleName;
    public string assetPath;
    public string assetName;
}
