/*
 * Loads quest content from the quests XML asset into chapters, event packs and animal-area packs,
 * then flattens their quests and quest groups into tables keyed by id. Initialize must run before
 * ReadXml, since only it creates the flat tables that the collect methods add to. After
 * collection, UpdateQuestsRelations counts how often other quests name each quest to start or
 * finish, and makes the unnamed ones Available. At run time one chapter, chosen by
 * CurrentChaperId, is updated, and NextChapter moves to the chapter numbered one higher.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Assets.Scripts.Core;
using Assets.Scripts.Server;
using RanchoBlastAnalytics;
using UnityEngine;

namespace Assets.Scripts.Quests
{
    public class QuestSystem : MonoSingleton<QuestSystem>
    {
        public Dictionary<string, Chapter> Chapters = new Dictionary<string, Chapter>();
        public Dictionary<string, EventPack> EventPacks = new Dictionary<string, EventPack>();
        public Dictionary<string, AnimalAreaPack> AnimalAreaPacks = new Dictionary<string, AnimalAreaPack>();
        /// <summary>
        /// Every quest and quest group from all chapters and packs, keyed by id; null until
        /// Initialize runs.
        /// </summary>
        public Dictionary<string, Quest> AllQuests;
        public Dictionary<string, QuestGroup> AllQuestGroups;
        public string CurrentChaperId;
        public string PrevChaperId;
        public EventPackSettings eventSettings; 
        
        protected override void Init()
        {
        }

        /// <summary>
        /// Replaces every collection before parsing, so calling it again rebuilds the data instead
        /// of adding duplicate keys, which Dictionary.Add would reject with an exception.
        /// </summary>
        public void Initialize()
        {
            Chapters = new Dictionary<string, Chapter>();
            EventPacks = new Dictionary<string, EventPack>();
            AnimalAreaPacks = new Dictionary<string, AnimalAreaPack>();

            AllQuests = new Dictionary<string, Quest>();
            AllQuestGroups = new Dictionary<string, QuestGroup>();
            ReadXml();
        }

        public bool ReadXml()
        {
            eventSettings = MonoSingleton<AssetBundlesLoader>.Instance.GetEventPackSettingsAsset(null, "EventPackSettings");
            var textAsset = MonoSingleton<AssetBundlesLoader>.Instance.GetSettingsXMLAsset(null, "quests");
            // Unity's object test also treats a destroyed asset as missing; in that case nothing
            // is parsed and the method reports failure.
            if (!textAsset)
            {
                Debug.Log("Problem loading XML");
                return false;
            }
            // Chapter numbers start at 1 and follow document order, so the third chapter element
            // gets No 3; NextChapter depends on these numbers being consecutive.
            int i = 1;

            var stream = new MemoryStream(textAsset.bytes);
            var reader = XmlReader.Create(stream);
            // MoveToContent stops on the root element and the first Read steps past it, so only
            // elements under the root reach the switch.
            reader.MoveToContent();

            while (reader.Read())
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                switch (reader.Name)
                {
                    case "mainstory":
                        var chaptersReader = reader.ReadSubtree();
                        while (chaptersReader.ReadToFollowing("chapter"))
                        {
                            if (chaptersReader.NodeType == XmlNodeType.Element && chaptersReader.Name == "chapter")
                            {
                                var chapter = Chapter.ReadXml(chaptersReader.ReadSubtree());
                                chapter.No = i;
                                Chapters.Add(chapter.Id, chapter);
                                ++i;
                            }
                        }

                        break;
                    case "events":
                        var eventPacksReader = reader.ReadSubtree();
                        while (eventPacksReader.ReadToFollowing("eventpack"))
                        {
                            if (eventPacksReader.NodeType == XmlNodeType.Element &&
                                eventPacksReader.Name == "eventpack")
                            {
                                var eventPack = BaseQuestPack.Create<EventPack>(eventPacksReader.ReadSubtree());
                                if (eventPack != null)
                                {
                                    EventPacks.Add(eventPack.Id, eventPack);
                                    // Each loaded event pack is also registered with the event
                                    // settings asset fetched above.
                                    eventSettings.SetCondition(eventPack);
                                }
                            }
                        }

                        break;
                    case "animalareas":
                        var animalReader = reader.ReadSubtree();
                        while (animalReader.ReadToFollowing("animalarea"))
                        {
                            // Unlike the other sections, only the node type is checked here,
                            // relying on ReadToFollowing having stopped on an animalarea element.
                            if (animalReader.NodeType != XmlNodeType.Element) continue;
                            var animalPack = BaseQuestPack.Create<AnimalAreaPack>(animalReader.ReadSubtree());
                            if (animalPack != null)
                            {
                                AnimalAreaPacks.Add(animalPack.Id, animalPack);
                            }
                        }

                        break;
                    // Unknown elements are skipped, but Read still descends into their children.
                    default:
                        continue;
                }
            }

            // With no chapters the flat tables and quest states are left untouched and the method
            // returns false, even when packs were loaded.
            if (Chapters.Count > 0)
            {
                CurrentChaperId = Chapters.First().Key;

                CollectAllQuests();
                CollectAllQuestGroups();
                UpdateQuestsRelations();
                return true;
            }

            return false;
        }

        public void SaveProgress()
        {
            MonoSingleton<StorageController>.Instance.SaveAll(false, false);
        }

        /// <summary>
        /// Returns every event pack in a new list, with no filtering by state.
        /// </summary>
        public List<EventPack> GetCurrentEventPacks()
        {
            var activeEventPacks = new List<EventPack>();
            foreach (var eventPack in EventPacks)
            {
                activeEventPacks.Add(eventPack.Value);
            }
            return activeEventPacks;
        }

        public AnimalAreaPack GetAnimalAreaPack(string key)
        {
            if (AnimalAreaPacks.ContainsKey(key))
            {
                return AnimalAreaPacks[key];
            }
            return null;
        }

        public Chapter GetCurrentChapter()
        {
            if (CurrentChaperId != null && Chapters.ContainsKey(CurrentChaperId))
            {
                return Chapters[CurrentChaperId];
            }
            return null;
        }
        
        /// <summary>
        /// Moves to the chapter whose No is one above the current one, remembers the old id, starts
        /// the new chapter's zero quests and notifies the game and analytics. Returns false,
        /// changing nothing, when there is no current chapter or it is the last one: with chapters
        /// 1 to 3 and chapter 3 current, no No equals 4.
        /// </summary>
        public bool NextChapter()
        {
            int no = 0;
            if (CurrentChaperId != null && Chapters.ContainsKey(CurrentChaperId))
            {
                no = Chapters[CurrentChaperId].No;
                foreach (var chapter in Chapters)
                {
                    if (chapter.Value.No == no + 1)
                    {
                        PrevChaperId = CurrentChaperId;
                        CurrentChaperId = chapter.Key;
                        RunZeroQuests();

                        MonoSingleton<GameController>.Instance.OnChapterSwitch();
                        MonoSingleton<RanchoBlastAnalyticsController>.Instance.LocationUnlocked(CurrentChaperId);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Each Add throws if two chapters or packs share a quest id, so ids must be unique across
        /// all content.
        /// </summary>
        public void CollectAllQuests()
        {
            foreach (var chapter in Chapters)
            {
                foreach (var day in chapter.Value.Days)
                {
                    foreach (var quest in day.Value.Quests)
                    {
                        AllQuests.Add(quest.Key, quest.Value);
                    }
                }
            }

            foreach (var pack in EventPacks)
            {
                foreach (var quest in pack.Value.Quests)
                {
                    AllQuests.Add(quest.Key, quest.Value);
                }
            }

            foreach (var pack in AnimalAreaPacks)
            {
                foreach (var quest in pack.Value.Quests)
                {
                    AllQuests.Add(quest.Key, quest.Value);
                }
            }
        }

        /// <summary>
        /// Same uniqueness rule as CollectAllQuests, applied to quest group ids.
        /// </summary>
        public void CollectAllQuestGroups()
        {
            foreach (var chapter in Chapters)
            {
                foreach (var day in chapter.Value.Days)
                {
                    foreach (var questGroup in day.Value.QuestGroups)
                    {
                        AllQuestGroups.Add(questGroup.Key, questGroup.Value);
                    }
                }
            }

            foreach (var pack in AnimalAreaPacks)
            {
                foreach (var questGroup in pack.Value.QuestGroups)
                {
                    AllQuestGroups.Add(questGroup.Key, questGroup.Value);
                }
            }

            foreach (var pack in EventPacks)
            {
                foreach (var questGroup in pack.Value.QuestGroups)
                {
                    AllQuestGroups.Add(questGroup.Key, questGroup.Value);
                }
            }
        }

        /// <summary>
        /// Scans values and compares Quest.Id, not the dictionary key, so the cost grows with the
        /// number of quests.
        /// </summary>
        public Quest GetQuestByName(string name)
        {
            foreach (var quest in AllQuests)
            {
                if (quest.Value.Id == name)
                {
                    return quest.Value;
                }
            }
            return null;
        }

        public void UpdateFromLoadScene()
        {
            foreach (var eventPack in EventPacks)
            {
                eventPack.Value.TryRunEventPack();
            }
        }

        public void RunZeroQuests()
        {
            // Needs a current chapter: GetCurrentChapter returns null when CurrentChaperId is
            // unset or unknown, and the call then throws.
            GetCurrentChapter().RunZeroQuests();
        }

        public void Update()
        {
            var currentChapter = GetCurrentChapter();
            if (currentChapter != null)
            {
                currentChapter.Update();
            }
        }

        /// <summary>
        /// RequiredQuests ends up as the number of QuestsOnStart and QuestsOnFinish entries, across
        /// all quests, that name a quest. For example, if A lists B on start and C lists B on
        /// finish, B gets 2 and keeps its status, while A and C, named by nobody, become Available.
        /// Ids not in AllQuests are ignored.
        /// </summary>
        public void UpdateQuestsRelations()
        {
            foreach (var quest in AllQuests)
            {
                // Resetting first keeps repeated calls from piling up counts.
                quest.Value.RequiredQuests = 0;
            }

            foreach (var quest in AllQuests)
            {
                var questData = quest.Value;
                if (questData.QuestsOnStart.Count > 0)
                {
                    foreach (var questId in questData.QuestsOnStart)
                    {
                        if (AllQuests.ContainsKey(questId))
                        {
                            AllQuests[questId].RequiredQuests++;
                        }
                    }
                }
                if (questData.QuestsOnFinish.Count > 0)
                {
                    foreach (var questId in questData.QuestsOnFinish)
                    {
                        if (AllQuests.ContainsKey(questId))
                        {
                            AllQuests[questId].RequiredQuests++;
                        }
                    }
                }                
            }

            // Only zero-count quests are touched; others keep whatever Status they already had.
            foreach (var quest in AllQuests.Where(c => c.Value.RequiredQuests == 0))
            {
                quest.Value.Status = Quest.State.Available;
            }
        }
    }
}
