/// <summary>
/// A timer reply from the game server: a status and an integer value.
/// </summary>
public class GameServerTimerResult
{
    public GameServerTimerStatus status;
    public int value;
}
