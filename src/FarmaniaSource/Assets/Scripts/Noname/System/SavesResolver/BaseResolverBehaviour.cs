/// <summary>
/// Base for save resolvers: subclasses decide mismatch and auto-merge behaviour and may override
/// status and text keys; auto-merge is required only for non-mismatch cases while Facebook is
/// logged out.
/// </summary>
public abstract class BaseResolverBehaviour
{
    public bool IsAutoMergeRequired()
    {
        return !IsMismatchBehaviour() && !FacebookActions.IsFacebookLoggedIn();
    }

    public abstract bool IsMismatchBehaviour();

    public abstract AutoMergeBehaviour GetAutoMergeBehaviour();

    public virtual ResolveStatus GetResolvingStatus()
    {
        return ResolveStatus.ResolvingSaves;
    }

    public abstract string GetDebugName();

    public virtual string GetTitleTextKey()
    {
        return "SavesResolver.Title";
    }

    public virtual string GetDescTextKey()
    {
        return "SavesResolver.ServerDescription";
    }
}
