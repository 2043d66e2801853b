/// <summary>
/// Names a clip and its bundle, with a volume scale that defaults to 1.
/// </summary>
[System.Serializable]
public class AudioData
{
    public string clipName;
    public string bundleName;
    public float volumeScale = 1f;
}
