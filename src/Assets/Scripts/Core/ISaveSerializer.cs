/*
 * Converts saved quests between JSON and a keyed dictionary; reading also yields the current
 * chapter and day.
 */
using System.Collections.Generic;
using Assets.Scripts.Core;
using SimpleJSON;

public interface ISaveSerializer
{
    Dictionary<string, List<StorageController.SQuest>> ReadQuests(JSONClass cls, out string currentChapter, out int currentDayId);

    JSONObject SaveQuests(Dictionary<string, List<StorageController.SQuest>> cachedQuests);
}
