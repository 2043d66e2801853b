/*
 * Collects the quests that share a group id, in the order they were added, and reads group
 * progress from their states. Lookups scan that order: the first open quest is the group's current
 * one, and the quest before it is the last completed one. The counts and GroupIsCompleted compare
 * Complete quests with the group size.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Quests
{
    public class QuestGroup
    {
        public QuestGroup(string groupId)
        {
            GroupId = groupId;
        }
        
        public string GroupId { get; private set; }

        /// <summary>
        /// Order matters: each lookup below returns the first match by index.
        /// </summary>
        public List<Quest> _quests = new List<Quest>();

        public bool IsSingleQuestGroup()
        {
            return _quests.Count == 1;
        }

        public void AddQuest(Quest quest)
        {
            _quests.Add(quest);
        }

        /// <summary>
        /// Returns the first quest in Available or Building, or null when all are Locked or
        /// Complete.
        /// </summary>
        public Quest GetAvalailableQuest()
        {
            for (int i = 0; i < _quests.Count; i++)
            {
                if (_quests[i].Status == Quest.State.Available || _quests[i].Status == Quest.State.Building)
                {
                    return _quests[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the Complete quest right before the first open one: for Complete, Complete,
        /// Available it returns the second. It returns null when the open quest is first or no
        /// quest is open.
        /// </summary>
        public Quest GetLastCompletedQuest()
        {
            for (int i = 0; i < _quests.Count; i++)
            {
                if (i > 0)
                {
                    if (_quests[i].Status == Quest.State.Available || _quests[i].Status == Quest.State.Building)
                    {
                        if (_quests[i - 1].Status == Quest.State.Complete)
                        {
                            return _quests[i - 1];
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Skips quests not marked EventsQuest and those with Autostart, then returns the first
        /// Available or Building one.
        /// </summary>
        public Quest GetAvalailableEventsQuest()
        {
            for (int i = 0; i < _quests.Count; i++)
            {
                if (!_quests[i].EventsQuest)
                {
                    continue;
                }
                if (_quests[i].Autostart)
                {
                    continue;
                }
                if (_quests[i].Status == Quest.State.Available || _quests[i].Status == Quest.State.Building)
                {
                    return _quests[i];
                }
            }

            return null;
        }

        public int GetGuestsCount()
        {
            return _quests.Count;
        }

        public int GetCompletedGuestsCount()
        {
            return _quests.Count(q => q.Status == Quest.State.Complete);
        }

        /// <summary>
        /// An empty group would count as completed, since 0 equals 0.
        /// </summary>
        public bool GroupIsCompleted()
        {
            return _quests.Count == _quests.Count(q => q.Status == Quest.State.Complete);
        }
    }
}
