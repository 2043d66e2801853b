/*
 * Shared base for quest containers: it keeps quests by id and also sorts them into QuestGroups by
 * group id as they are added. Subclasses supply the XML parsing, and Create builds an instance and
 * runs its ReadXml. The remaining methods filter quests and groups by Quest.State. RunZeroQuests
 * starts quests that are Available and flagged Autostart, and Update advances the timers of quests
 * in Building. Callers use these after loading to drive progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Assets.Scripts.Quests
{
    public abstract class BaseQuestPack
    {
        public string Id;

        public string Title;

        /// <summary>
        /// Keyed by Quest.Id, and filled only through AddQuest in the shown code.
        /// </summary>
        public Dictionary<string, Quest> Quests = new Dictionary<string, Quest>();

        /// <summary>
        /// Keyed by Quest.GroupId, and each group keeps its quests in the order they were added.
        /// </summary>
        public Dictionary<string, QuestGroup> QuestGroups = new Dictionary<string, QuestGroup>();

        public abstract void ReadXml(XmlReader reader);
        public abstract void ReadQuests(XmlReader reader);
        

        /// <summary>
        /// Calls ReadXml right after construction, so the returned pack is already filled from the
        /// reader.
        /// </summary>
        public static T Create<T>(XmlReader reader) where T : BaseQuestPack, new()
        {
            var t = new T();
            t.ReadXml(reader);
            return t;
        }

        public virtual string GetTextId()
        {
            return Id;
        }

        /// <summary>
        /// A quest in Building still counts as available here, so a quest whose timer is running
        /// stays listed.
        /// </summary>
        public List<Quest> GetAvailableQuests()
        {
            var tempQuests = new List<Quest>();
            
            foreach (var q in Quests.Values)
            {
                if (q.Status == Quest.State.Available || q.Status == Quest.State.Building)
                {
                    tempQuests.Add(q);
                }
            }

            return tempQuests;
        }

        public virtual List<QuestGroup> GetAvailableQuestGroups()
        {
            var tempQuests = new List<QuestGroup>();

            foreach (var q in QuestGroups.Values)
            {
                if (q.GetAvalailableQuest() != null)
                {
                    tempQuests.Add(q);
                }
            }
            return tempQuests;
        }

        public List<Quest> GetCompletedQuests()
        {
            var tempQuests = new List<Quest>();

            foreach (var q in Quests.Values)
            {
                if (q.Status == Quest.State.Complete)
                {
                    tempQuests.Add(q);
                }
            }

            return tempQuests;
        }
        
        /// <summary>
        /// This is the complement of GetAvailableQuestGroups: any group with no Available or
        /// Building quest is returned, including one whose quests are all still Locked.
        /// </summary>
        public List<QuestGroup> GetCompletedQuestGroups()
        {
            var tempQuests = new List<QuestGroup>();

            foreach (var q in QuestGroups.Values)
            {
                if (q.GetAvalailableQuest() == null)
                {
                    tempQuests.Add(q);
                }
            }
            return tempQuests;
        }

        /// <summary>
        /// Start can complete a zero-duration quest at once, and Complete calls
        /// QuestSystem.RunZeroQuests in turn, so one call here can chain through several quests.
        /// </summary>
        public void RunZeroQuests()
        {
            foreach (var q in Quests.Values)
            {
                if (q.Status == Quest.State.Available && q.Autostart)
                {
                    q.Start();
                }
            }
        }

        /// <summary>
        /// Only quests in Building get Update, since that is where the timer is checked.
        /// </summary>
        public void Update()
        {
            foreach (var q in Quests)
            {
                if (q.Value.Status == Quest.State.Building)
                {
                    q.Value.Update();
                }
            }
        }

        public int GetTotalQuestsCount()
        {
            return Quests.Count;
        }

        public int GetCompletedQuestsCount()
        {
            return Quests.Count(x => x.Value.Status == Quest.State.Complete);
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate quest id. A quest without a groupId has GroupId
        /// equal to its own Id, so it gets a single-quest group of its own.
        /// </summary>
        protected void AddQuest(Quest quest)
        {
            Quests.Add(quest.Id, quest);
            
            var groupId = quest.GroupId;
            
            // The group is created on first use. Quests then join it in XML order, which
            // QuestGroup's ordered lookups depend on.
            if (!QuestGroups.ContainsKey(groupId))
            {
                QuestGroups.Add(groupId, new QuestGroup(groupId));
            }
            
            QuestGroups[groupId].AddQuest(quest);
        }
    }
}
