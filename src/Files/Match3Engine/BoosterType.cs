/// <summary>
/// The booster kinds; the extension counts only Bomb_line, Bomb_Cross and Tornado as pre-level
/// boosters.
/// </summary>
public enum BoosterType
{
    Bomb_line,
    Bomb_Cross,
    Tornado,
    Lasso,
    Bull,
    Mill,
    Mole,
    MowingMachine,
    Beehive,
    Lightning,
    CannonBomb,
    Dynamite
}

public static class BoosterTypeExtensions
{
    public static bool IsPrelevelBooster(this BoosterType type)
    {
        return type == BoosterType.Bomb_line || type == BoosterType.Bomb_Cross || type == BoosterType.Tornado;
    }
}
