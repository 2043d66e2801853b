/// <summary>
/// A save's level, coins and stars, held together in one plain object.
/// </summary>
public class SavesMainData
{
    public int level;
    public int coins;
    public int stars;
}
