/// <summary>
/// Connection state of the game server timer: not connected, not reliable or reliable.
/// </summary>
public enum GameServerTimerStatus
{
    NotConnected,
    NotReliable,
    Reliable
}
