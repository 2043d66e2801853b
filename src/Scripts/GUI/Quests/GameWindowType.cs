/// <summary>
/// Kinds of game window: the game UI and the not-enough-keys window.
/// </summary>
public enum GameWindowType
{
    GameUI,
    NotEnoughKeys
}
