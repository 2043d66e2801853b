/// <summary>
/// Builds the authorization string for the requested GameServerAuthType.
/// </summary>
public interface IGameServerCredentials
{
    string GetAuthorizationString(GameServerAuthType authType);
}
