/// <summary>
/// Same choices as the map resolver, differing only in debug name: non-mismatch, keeping local
/// saves.
/// </summary>
public class OnStartResolverBehaviour : BaseResolverBehaviour
{
    public override bool IsMismatchBehaviour()
    {
        return false;
    }

    public override AutoMergeBehaviour GetAutoMergeBehaviour()
    {
        return AutoMergeBehaviour.KeepLocalSaves;
    }

    public override string GetDebugName()
    {
        return "OnStart";
    }
}
