/// <summary>
/// Result of a request: Ok or one of three error kinds.
/// </summary>
public enum GameServerResponseStatus
{
    Ok,
    WWWError,
    GameError,
    ParseError
}
