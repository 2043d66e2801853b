/// <summary>
/// How a saves conflict ends: keep the local saves, or take the server's.
/// </summary>
public enum ResolveResult
{
    KeepLocalSaves,
    GetServerSaves
}
