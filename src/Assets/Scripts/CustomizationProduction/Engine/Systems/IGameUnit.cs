/// <summary>
/// Receives game lifecycle calls: reset, start and level change by name.
/// </summary>
public interface IGameUnit
{
    void OnGameReset();
    void OnGameStart();
    void OnLevelChanged(string levelName);
}
