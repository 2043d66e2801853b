/// <summary>
/// Contract of a social platform: whether the user is authenticated, and the local user's id.
/// </summary>
public interface ISocialServicePlatform
{
    bool IsAuthenticated();

    string GetLocalUserId();
}
