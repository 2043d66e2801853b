/// <summary>
/// Cup tier of an achievement, from none through bronze to gold.
/// </summary>
public enum AchievementCup
{
    None,
    WithoutCups,
    Bronze,
    Silver,
    Gold
}
