/*
 * Quest pack for an event that opens only when all of its action conditions hold. Parsing matches
 * AnimalAreaPack: an id from the root and quests from each quests element. Unlock checks refresh
 * every condition before testing it, and they gate both the groups offered to callers and the
 * start of autostart quests.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Cutscene;
using UnityEngine;
using System.Xml;

namespace Assets.Scripts.Quests
{
    public class EventPack : BaseQuestPack
    {
        public List<ActionConditionBase> Conditions = new List<ActionConditionBase>();

        public override void ReadXml(XmlReader reader)
        {
            reader.MoveToContent();
            Id = reader.GetAttribute("id");
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        case "quests":
                            var childReader = reader.ReadSubtree();
                            ReadQuests(childReader);
                            break;
                    }
                }
            };
        }

        public override void ReadQuests(XmlReader reader)
        {
            while (reader.ReadToFollowing("quest"))
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    var quest = Quest.ReadXml(reader.ReadSubtree(), this);
                    if (quest != null)
                        AddQuest(quest);
                }
            }
        }

        public override List<QuestGroup> GetAvailableQuestGroups()
        {
            // A locked pack offers no groups at all, even if some of its quests are Available.
            if (!IsEventPackUnlocked())
            {
                return new List<QuestGroup>(0);
            }

            return base.GetAvailableQuestGroups();
        }

        public bool IsEventPackUnlocked()
        {
            // Each condition is updated before its state is read. With an empty Conditions list,
            // All returns true, so the pack counts as unlocked.
            Conditions.ForEach(x => x.Update());
            return Conditions.All(x => x.GetState());
        }

        
        /// <summary>
        /// Autostart quests run only while unlocked; callers must call this again after conditions
        /// change.
        /// </summary>
        public void TryRunEventPack()
        {
            if (IsEventPackUnlocked())
            {
                RunZeroQuests();
            }
        }


    }
}
