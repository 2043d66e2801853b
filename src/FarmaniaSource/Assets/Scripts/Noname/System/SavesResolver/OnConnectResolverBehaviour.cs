/// <summary>
/// Resolver whose status marks internet becoming available; it counts as a mismatch, so
/// IsAutoMergeRequired is always false, though it reports keeping local saves.
/// </summary>
public class OnConnectResolverBehaviour : BaseResolverBehaviour
{
    public override bool IsMismatchBehaviour()
    {
        return true;
    }

    public override AutoMergeBehaviour GetAutoMergeBehaviour()
    {
        return AutoMergeBehaviour.KeepLocalSaves;
    }

    public override string GetDebugName()
    {
        return "OnInternetBecameAvailable";
    }

    public override ResolveStatus GetResolvingStatus()
    {
        return ResolveStatus.ResolvingSavesOnInternetBecameAvailable;
    }
}
