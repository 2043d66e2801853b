/*
 * Editor-created asset holding the achievement list. Every time Unity validates it, each entry's
 * Name is overwritten with its Id as text, so names cannot drift from ids.
 */
using UnityEngine;

[CreateAssetMenu(fileName = nameof(AchievementsSettings), menuName = "Settings/Achievements Settings")]
public class AchievementsSettings : ScriptableObject
{
    public Achievements.AchievementData[] AchievementsList;

    void OnValidate()
    {
        foreach (Achievements.AchievementData data in AchievementsList)
        {
            if (data.Name != data.Id.ToString())
            {
                data.Name = data.Id.ToString();
            }
        }
    }
}
