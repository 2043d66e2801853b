using System;
using System.Collections.Generic;
using Assets.Scripts.Core;
using Assets.Scripts.Quests;
using SimpleJSON;

/// <summary>
/// Reads and writes quest progress as a QuestsBlock array with one entry per chapter: name, an
/// optional current flag with currentday, and a Quests array.
/// </summary>
public class SaveSerializerV1 : ISaveSerializer
{
    public Dictionary<string, List<StorageController.SQuest>> ReadQuests(JSONClass cls, out string currentChapter,
        out int currentDayId)
    {
        Dictionary<string, List<StorageController.SQuest>> cachedQuests = new Dictionary<string, List<StorageController.SQuest>>();
        currentChapter = string.Empty;
        currentDayId = 0;
        // A null block yields an empty dictionary, an empty chapter id and day 0.
        if (cls == null)
        {
            return cachedQuests;
        }

        for (int i = 0; i < cls["QuestsBlock"].Count; i++)
        {
            var chapter = (string) cls["QuestsBlock"][i]["name"];
            // If several chapters carry the current flag, the last one read wins.
            if (cls["QuestsBlock"][i]["current"].AsBool)
            {
                currentChapter = chapter;
                currentDayId = cls["QuestsBlock"][i]["currentday"].AsInt;
            }
            if (!cachedQuests.ContainsKey(chapter))
            {
                cachedQuests.Add(chapter, new List<StorageController.SQuest>());
            }
            for (int k = 0; k < cls["QuestsBlock"][i]["Quests"].Count; k++)
            {
                StorageController.SQuest quest;
                quest.Name = (string) cls["QuestsBlock"][i]["Quests"][k]["id"];
                // Enum.Parse throws on a status name that Quest.State does not define, which stops
                // the whole read.
                quest.State = (Quest.State)Enum.Parse(typeof(Quest.State), (string) cls["QuestsBlock"][i]["Quests"][k]["status"]);
                quest.EndTime = cls["QuestsBlock"][i]["Quests"][k]["endtime"].AsInt;
                // SaveQuests writes timedbuilding only when it is non-empty, so this key may be
                // absent.
                quest.TimedBuilding = (string) cls["QuestsBlock"][i]["Quests"][k]["timedbuilding"];
                quest.DurationTotal = cls["QuestsBlock"][i]["Quests"][k]["durationtotal"].AsInt;
                cachedQuests[chapter].Add(quest);
            }
        }

        return cachedQuests;
    }

    public JSONObject SaveQuests(Dictionary<string, List<StorageController.SQuest>> cachedQuests)
    {
        // The passed dictionary is cleared and refilled to mirror what is written. A null argument
        // is replaced locally, so the caller gets no cache back.
        if (cachedQuests == null) cachedQuests = new Dictionary<string, List<StorageController.SQuest>>();
        else cachedQuests.Clear();
        JSONObject quests = new JSONObject(JSONObject.Type.ARRAY);
        foreach (var chapter in MonoSingleton<QuestSystem>.Instance.Chapters)
        {
            JSONObject chapter_i = new JSONObject();
            chapter_i.AddField("name", chapter.Key);
            // Only the current chapter gets current and currentday, which is what ReadQuests looks
            // for.
            if (MonoSingleton<QuestSystem>.Instance.CurrentChaperId == chapter.Key)
            {
                chapter_i.AddField("current", true);
                chapter_i.AddField("currentday", MonoSingleton<QuestSystem>.Instance.GetCurrentChapter().CurrentDayId);
            }
            // Every chapter gets a list, even when none of its quests is saved.
            if (!cachedQuests.ContainsKey(chapter.Key))
            {
                cachedQuests.Add(chapter.Key, new List<StorageController.SQuest>());
            }
            JSONObject jsonquests = new JSONObject(JSONObject.Type.ARRAY);
            foreach (var day in chapter.Value.Days)
            {
                foreach (var quest in day.Value.Quests)
                {
                    // Quests still NotAvailable are left out of both the JSON and the cache.
                    if (quest.Value.Status != Quest.State.NotAvailable)
                    {
                        JSONObject jsonquest = new JSONObject();
                        jsonquest.AddField("id", quest.Value.Id);
                        jsonquest.AddField("status", quest.Value.Status.ToString());
                        if (!string.IsNullOrEmpty(quest.Value.TimedBuilding))
                        {
                            jsonquest.AddField("timedbuilding", quest.Value.TimedBuilding);
                        }
                        jsonquest.AddField("endtime", quest.Value.GetEndTime());
                        jsonquest.AddField("durationtotal", quest.Value.DurationTotal);
                        jsonquests.Add(jsonquest);
                        StorageController.SQuest squest;
                        squest.Name = quest.Value.Id;
                        squest.State = quest.Value.Status;
                        squest.TimedBuilding = quest.Value.TimedBuilding;
                        squest.EndTime = quest.Value.GetEndTime();
                        squest.DurationTotal = quest.Value.DurationTotal;
                        cachedQuests[chapter.Key].Add(squest);
                    }
                }
            }
            chapter_i.AddField("Quests", jsonquests);
            quests.Add(chapter_i);
        }
        return quests;
    }
}
