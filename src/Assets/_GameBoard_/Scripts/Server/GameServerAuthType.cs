/// <summary>
/// Scheme chosen when asking credentials for an authorization string.
/// </summary>
public enum GameServerAuthType
{
    Session,
    Bearer,
    Facebook
}
