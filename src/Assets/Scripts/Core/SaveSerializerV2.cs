/*
 * Saves and loads quest progress as JSON. SaveQuests walks the chapters, days and quests of
 * QuestSystem.Instance, then its event packs and animal area packs, and writes one entry per
 * chapter or pack into a single array. In the same pass it fills a caller-supplied cache of SQuest
 * records. ReadQuests takes an object holding that array under "QuestsBlock" and rebuilds the same
 * kind of cache. It also recovers which chapter and day were marked current.
 */
using Assets.Scripts.Core.GameController;
using Assets.Scripts.Core.SoundController;
using Assets.Scripts.Core.StorageController;
using Assets.Scripts.Enums;
using Assets.Scripts.Hints;
using Assets.Scripts.Quests;
using Assets.Scripts.Resources.Exchange;
using Assets.Scripts.Tournaments;
using Assets.Scripts.Utils;
using SimpleJSON;
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Resources;
using Assets.Scripts.Resources.Missions;
using Assets.Scripts.Shops;
using UnityEngine;

public class SaveSerializerV2 : ISaveSerializer
{
    public SaveSerializerV2()
    {
    }

    /// <summary>
    /// Returns a JSON array with one object per chapter, event pack and animal pack, in that order.
    /// Each object has a "name" and a quest list stored under "Quests", "EventPackQuests" or
    /// "AnimalPackQuests". Example: chapter c1 with q1 active and q2 blocked gives
    /// {"name":"c1","Quests":[{"id":"q1",...}]}, and cache["c1"] holds only q1.
    /// </summary>
    public JSONObject SaveQuests(Dictionary<string, List<SQuest>> cachedQuests)
    {
        // A non-null cache is emptied first, so it reflects only this save. A null argument is
        // replaced by a local dictionary that the method fills and does not return.
        if (cachedQuests == null)
        {
            cachedQuests = new Dictionary<string, List<SQuest>>();
        }
        else
        {
            cachedQuests.Clear();
        }
        JSONObject dataQuests = new JSONObject(JSONObject.Type.ARRAY);
        foreach (KeyValuePair<string, Chapter> chapter in QuestSystem.Instance.Chapters)
        {
            JSONObject chapterData = new JSONObject();
            chapterData.AddField("name", chapter.Key);
            // Only the current chapter's entry gets "current" and "currentday". ReadQuests uses
            // these two fields to restore its out values.
            if (QuestSystem.Instance.CurrentChaperId == chapter.Key)
            {
                chapterData.AddField("current", true);
                chapterData.AddField("currentday", QuestSystem.Instance.GetCurrentChapter().CurrentDayId);
            }
            // The cache list is created even when every quest in the chapter is blocked, so each
            // chapter key is always present.
            if (!cachedQuests.ContainsKey(chapter.Key))
            {
                cachedQuests.Add(chapter.Key, new List<SQuest>());
            }
            JSONObject dataChild = new JSONObject(JSONObject.Type.ARRAY);
            foreach (KeyValuePair<int, Day> dayquests in chapter.Value.Days)
            {
                foreach (KeyValuePair<string, Quest> quest in dayquests.Value.Quests)
                {
                    // Blocked quests are neither written nor cached, so after a load they are
                    // absent rather than blocked.
                    if (quest.Value.Status != Quest.State.blocked)
                    {
                        JSONObject questData = new JSONObject();
                        questData.AddField("id", quest.Value.Id);
                        questData.AddField("status", quest.Value.Status.ToString());
                        // "timedbuilding" is written only when it is non-empty. The other four
                        // fields are written for every saved quest.
                        if (!string.IsNullOrEmpty(quest.Value.TimedBuilding))
                        {
                            questData.AddField("timedbuilding", quest.Value.TimedBuilding);
                        }
                        questData.AddField("endtime", quest.Value.GetEndTime());
                        questData.AddField("durationtotal", quest.Value.DurationTotal);
                        dataChild.Add(questData);
                        // The cache record copies exactly the fields just written to JSON, so
                        // cache and JSON hold the same data for each quest.
                        SQuest newQuest = new SQuest
                        {
                            Name = quest.Value.Id,
                            State = quest.Value.Status,
                            TimedBuilding = quest.Value.TimedBuilding,
                            EndTime = quest.Value.GetEndTime(),
                            DurationTotal = quest.Value.DurationTotal
                        };
                        cachedQuests[chapter.Key].Add(newQuest);
                    }
                }
            }
            chapterData.AddField("Quests", dataChild);
            dataQuests.Add(chapterData);
        }
        //save event quests
        {
            //save events packs
            foreach (KeyValuePair<string, EventPack> eventPack in QuestSystem.Instance.EventPacks)
            {
                // Each event pack becomes a separate array entry, named by the pack key rather
                // than nested inside a chapter.
                JSONObject eventData = new JSONObject(JSONObject.Type.ARRAY);
                JSONObject eventPackData = new JSONObject();
                eventPackData.AddField("name", eventPack.Key);

                foreach (KeyValuePair<string, Quest> quest in eventPack.Value.Quests)
                {
                    // Cache entries for pack quests are keyed by each quest's key, not by the pack
                    // name. A blocked quest still gets an empty list here, unlike the chapter
                    // loop, which keys by chapter.
                    if (!cachedQuests.ContainsKey(quest.Key))
                    {
                        cachedQuests.Add(quest.Key, new List<SQuest>());
                    }
                    if (quest.Value.Status != Quest.State.blocked)
                    {
                        JSONObject questData = new JSONObject();
                        questData.AddField("id", quest.Value.Id);
                        questData.AddField("status", quest.Value.Status.ToString());
                        if (!string.IsNullOrEmpty(quest.Value.TimedBuilding))
                        {
                            questData.AddField("timedbuilding", quest.Value.TimedBuilding);
                        }
                        questData.AddField("endtime", quest.Value.GetEndTime());
                        questData.AddField("durationtotal", quest.Value.DurationTotal);
                        eventData.Add(questData);
                        SQuest newQuest = new SQuest
                        {
                            Name = quest.Value.Id,
                            State = quest.Value.Status,
                            TimedBuilding = quest.Value.TimedBuilding,
                            EndTime = quest.Value.GetEndTime(),
                            DurationTotal = quest.Value.DurationTotal
                        };
                        cachedQuests[quest.Key].Add(newQuest);
                    }
                }
                eventPackData.AddField("EventPackQuests", eventData);
                dataQuests.Add(eventPackData);

            }
            //save animal packs
            foreach (KeyValuePair<string, AnimalAreaPack> animalPack in QuestSystem.Instance.AnimalAreaPacks)
            {
                // Animal area packs follow the same layout as event packs, but their quest list is
                // stored under "AnimalPackQuests".
                JSONObject animalEventData = new JSONObject(JSONObject.Type.ARRAY);
                JSONObject animalAreaPackData = new JSONObject();
                animalAreaPackData.AddField("name", animalPack.Key);
                foreach (KeyValuePair<string, Quest> quest in animalPack.Value.Quests)
                {
                    if (!cachedQuests.ContainsKey(quest.Key))
                    {
                        cachedQuests.Add(quest.Key, new List<SQuest>());
                    }
                    if (quest.Value.Status != Quest.State.blocked)
                    {
                        JSONObject questData = new JSONObject();
                        questData.AddField("id", quest.Value.Id);
                        questData.AddField("status", quest.Value.Status.ToString());
                        if (!string.IsNullOrEmpty(quest.Value.TimedBuilding))
                        {
                            questData.AddField("timedbuilding", quest.Value.TimedBuilding);
                        }
                        questData.AddField("endtime", quest.Value.GetEndTime());
                        questData.AddField("durationtotal", quest.Value.DurationTotal);
                        animalEventData.Add(questData);
                        SQuest newQuest = new SQuest
                        {
                            Name = quest.Value.Id,
                            State = quest.Value.Status,
                            TimedBuilding = quest.Value.TimedBuilding,
                            EndTime = quest.Value.GetEndTime(),
                            DurationTotal = quest.Value.DurationTotal
                        };
                        cachedQuests[quest.Key].Add(newQuest);
                    }
                }
                animalAreaPackData.AddField("AnimalPackQuests", animalEventData);
                dataQuests.Add(animalAreaPackData);
            }
            // Chapters, event packs and animal packs all land in this one array, so they share a
            // single "QuestsBlock" list on load.
            return dataQuests;
        }
    }
    /// <summary>
    /// Rebuilds the cache from cls["QuestsBlock"]. Each array entry, whether chapter or pack,
    /// becomes a key taken from its "name". Entries that share a name merge into one list. The out
    /// values stay an empty string and 0 unless an entry has "current" set to true.
    /// </summary>
    public Dictionary<string, List<SQuest>> ReadQuests(JSONClass cls, out string currentChapter, out int currentDayId)
    {
        var cachedQuests = new Dictionary<string, List<SQuest>>();
        currentChapter = string.Empty;
        currentDayId = 0;
        // A null input yields an empty cache and the default out values.
        if (cls == null)
        {
            return cachedQuests;
        }
        for (int i = 0; i < cls["QuestsBlock"].Count; i++)
        {
            string chapterName = (string)cls["QuestsBlock"][i]["name"];
            // If several entries are marked current, the last one read wins.
            if (cls["QuestsBlock"][i]["current"].AsBool)
            {
                currentChapter = chapterName;
                currentDayId = cls["QuestsBlock"][i]["currentday"].AsInt;
            }
            if (!cachedQuests.ContainsKey(chapterName))
            {
                cachedQuests.Add(chapterName, new List<SQuest>());
            }
            //new quests data from savedata
            for (int d = 0; d < cls["QuestsBlock"][i]["Quests"].Count; d++)
            {
                // The status text is parsed back with Enum.Parse, so it must match a Quest.State
                // name exactly as ToString wrote it. Any other text throws.
                var quest = new SQuest();
                quest.Name = (string)cls["QuestsBlock"][i]["Quests"][d]["id"];
                quest.State = (Quest.State)Enum.Parse(typeof(Quest.State), (string)cls["QuestsBlock"][i]["Quests"][d]["status"]);
                quest.EndTime = cls["QuestsBlock"][i]["Quests"][d]["endtime"].AsInt;
                quest.TimedBuilding = (string)cls["QuestsBlock"][i]["Quests"][d]["timedbuilding"];
                quest.DurationTotal = cls["QuestsBlock"][i]["Quests"][d]["durationtotal"].AsInt;
                cachedQuests[chapterName].Add(quest);
            }
            //event quests
            for (int d = 0; d < cls["QuestsBlock"][i]["EventPackQuests"].Count; d++)
            {
                // Event pack quests are filed under the entry's own name, which for a pack entry
                // is the pack key, not the quest key SaveQuests used in its cache.
                var quest = new SQuest();
                quest.Name = (string)cls["QuestsBlock"][i]["EventPackQuests"][d]["id"];
                quest.State = (Quest.State)Enum.Parse(typeof(Quest.State), (string)cls["QuestsBlock"][i]["EventPackQuests"][d]["status"]);
                quest.EndTime = cls["QuestsBlock"][i]["EventPackQuests"][d]["endtime"].AsInt;
                quest.TimedBuilding = (string)cls["QuestsBlock"][i]["EventPackQuests"][d]["timedbuilding"];
                quest.DurationTotal = cls["QuestsBlock"][i]["EventPackQuests"][d]["durationtotal"].AsInt;
                cachedQuests[chapterName].Add(quest);
            }
            //animalevent  quests
            for (int d = 0; d < cls["QuestsBlock"][i]["AnimalPackQuests"].Count; d++)
            {
                // Animal pack quests are read in the same way as event pack quests and go into the
                // same per-name list.
                var quest = new SQuest();
                quest.Name = (string)cls["QuestsBlock"][i]["AnimalPackQuests"][d]["id"];
                quest.State = (Quest.State)Enum.Parse(typeof(Quest.State), (string)cls["QuestsBlock"][i]["AnimalPackQuests"][d]["status"]);
                quest.EndTime = cls["QuestsBlock"][i]["AnimalPackQuests"][d]["endtime"].AsInt;
                quest.TimedBuilding = (string)cls["QuestsBlock"][i]["AnimalPackQuests"][d]["timedbuilding"];
                quest.DurationTotal = cls["QuestsBlock"][i]["AnimalPackQuests"][d]["durationtotal"].AsInt;
                cachedQuests[chapterName].Add(quest);
            }
        }

        return cachedQuests;
    }
}
