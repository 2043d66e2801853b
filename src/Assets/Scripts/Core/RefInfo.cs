/// <summary>
/// Names an asset by its bundle and asset name.
/// </summary>
[System.Serializable]
public class RefInfo
{
    public string bundleName;
    public string assetName;
}
