/*
 * Resolver for a mismatch case: auto-merge is disabled and, being a mismatch, never required; it
 * supplies its own resolving status and title and description text keys instead of the defaults.
 */
using UnityEngine;

public class OnMismatchResolverBehaviour : BaseResolverBehaviour
{
    public override bool IsMismatchBehaviour()
    {
        return true;
    }

    public override AutoMergeBehaviour GetAutoMergeBehaviour()
    {
        return AutoMergeBehaviour.Disabled;
    }

    public override ResolveStatus GetResolvingStatus()
    {
        return ResolveStatus.ResolvingSavesOnMismatch;
    }

    public override string GetDebugName()
    {
        return "OnMismatch";
    }

    public override string GetTitleTextKey()
    {
        return "SavesResolver.TitleMismatch";
    }

    public override string GetDescTextKey()
    {
        return "SavesResolver.DescMismatch";
    }
}
