// Where one asset bundle is loaded from and which version it is.
public class BundleParams
{
    public string name;
    public int version;
    public int fullVersion;
    public string fileName;
}
