/*
 * Turns the account's credentials into an Authorization header for one of three schemes: session,
 * bearer token, or the Facebook SDK's current token. Linking moves through Unlinked, Linking and
 * Linked. An account built from a login response starts out linked, with that response's session
 * and AB list.
 */
using Facebook.Unity;

// One account on the game server: its id and token, the session of the current link, and the save upload in flight.
public class GameServerAccount : IGameServerCredentials
{
    public GameServerAccount(string id, string token)
    {
        Id = id;
        Token = token;
        // AB is never null: it starts empty, and SetAB turns null into an empty array.
        AB = new string[0];
        LinkingState = AccountLinkingState.Unlinked;
    }

    public GameServerAccount(LoginResponseDTO dto) : this(dto.id, dto.token)
    {
        SetLinked(dto.session);
        SetAB(dto.ab);
    }

    public string Id { get; private set; }

    public string Token { get; private set; }

    public string Session { get; private set; }

    public string[] AB { get; private set; }

    public AccountLinkingState LinkingState { get; private set; }

    // Server time (ms) of the save this device last agreed on with the server; 0 until saves are resolved.
    public long SaveDate { get; set; }

    public SaveUploadDTO PendingSaveUpload { get; set; }

    public SaveUploadDTO DelayedSaveUpload { get; set; }

    public bool IsAuthorized(GameServerAuthType authType)
    {
        switch (authType)
        {
            case GameServerAuthType.Session:
                // Session auth needs both the Linked state and a non-empty session; being mid-link
                // is not enough.
                return LinkingState == AccountLinkingState.Linked && !string.IsNullOrEmpty(Session);
            case GameServerAuthType.Bearer:
                return !string.IsNullOrEmpty(Token);
            default:
                // Any other auth type falls back to the Facebook login state.
                return FB.IsLoggedIn;
        }
    }

    public string GetAuthorizationString(GameServerAuthType authType)
    {
        switch (authType)
        {
            case GameServerAuthType.Session:
                return ConstantsNetwork.SESSION_AUTH + " " + Session;
            case GameServerAuthType.Bearer:
                return ConstantsNetwork.BEARER_AUTH + " " + Token;
            default:
                // When not logged in, the header still goes out, with an empty token after the
                // scheme name.
                return ConstantsNetwork.FACEBOOK_AUTH + " " + (FB.IsLoggedIn ? AccessToken.CurrentAccessToken.TokenString : string.Empty);
        }
    }

    public bool IsSynchronized()
    {
        return SaveDate > 0;
    }

    public void StartLinking()
    {
        LinkingState = AccountLinkingState.Linking;
    }

    public void SetLinked(string session)
    {
        Session = session;
        LinkingState = AccountLinkingState.Linked;
    }

    public void Unlink()
    {
        Session = null;
        LinkingState = AccountLinkingState.Unlinked;
    }

    public void UpdateSessionId(string session)
    {
        // Replaces the session without changing the linking state, so it can set a session even
        // while Unlinked.
        Session = session;
    }

    public void SetAB(string[] ab)
    {
        AB = ab ?? new string[0];
    }
}
