/*
 * Saves quest progress plus the current chapter and day, and restores them on load. Update stores
 * each quest that has left Waiting; Apply sets each saved status, calls MakeAvailable on the
 * quests linked to it, restarts running timers and finally restores the chapter and day.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.Quests;

[Serializable]
public class QuestData : BaseData
{
    [Serializable]
    public struct SQuest
    {
        public string Name;
        public Quest.State State;
        public int EndTime;
        public string TimedBuilding;
        public int DurationTotal;
    }

    public List<SQuest> quests = new List<SQuest>();
    /// <summary>
    /// Starting values, kept until Update copies the live chapter and day.
    /// </summary>
    public string currentChapter = "training";
    public int currentDay = 1;

    public override void Update()
    {
        currentChapter = QuestSystem.Instance.CurrentChaperId;
        currentDay = QuestSystem.Instance.GetCurrentChapter().CurrentDayId;

        quests.Clear();
        var objList = QuestSystem.Instance.AllQuests;
        foreach (var obj in objList)
        {
            // Waiting quests are not saved, so on load they keep whatever state the quest system
            // gives them.
            if (obj.Value.Status == Quest.State.Waiting)
                continue;
            var q = new SQuest
            {
                Name = obj.Value.Id,
                State = obj.Value.Status,
                TimedBuilding = obj.Value.TimedBuilding,
                EndTime = obj.Value.GetEndTime(),
                DurationTotal = obj.Value.DurationTotal
            };

            quests.Add(q);
        }
    }

    public override void Apply()
    {
        var allQuests = QuestSystem.Instance.AllQuests;
        QuestSystem.Instance.UpdateQuestsRelations();

        for (int q = 0; q < quests.Count; q++)
        {
            var saveQuest = quests[q];
            var gameQuest = QuestSystem.Instance.GetQuestByName(saveQuest.Name);
            if (gameQuest == null)
                continue;

            gameQuest.Status = saveQuest.State;
            gameQuest.TimedBuilding = saveQuest.TimedBuilding;

            // A quest saved as Building or Complete calls MakeAvailable(false) on each existing
            // quest in its QuestsOnStart; Complete also does this for QuestsOnFinish, so a
            // Complete quest goes through both lists.
            if (saveQuest.State == Quest.State.Building || saveQuest.State == Quest.State.Complete)
            {
                foreach (var q2 in gameQuest.QuestsOnStart)
                    if (allQuests.ContainsKey(q2))
                        allQuests[q2].MakeAvailable(false);
            }

            if (saveQuest.State == Quest.State.Complete)
            {
                foreach (var q2 in gameQuest.QuestsOnFinish)
                    if (allQuests.ContainsKey(q2))
                        allQuests[q2].MakeAvailable(false);
            }

            // Only quests with a positive duration that are neither Complete nor Waiting get their
            // timer restarted from the saved end time.
            if (saveQuest.DurationTotal > 0 && gameQuest.Status != Quest.State.Complete && gameQuest.Status != Quest.State.Waiting)
            {
                gameQuest.DurationTotal = saveQuest.DurationTotal;
                gameQuest.RestartTimer(saveQuest.EndTime);
            }
        }

        QuestSystem.Instance.CurrentChaperId = currentChapter;
        // The day is set after the chapter id, so GetCurrentChapter returns the restored chapter
        // rather than the old one.
        QuestSystem.Instance.GetCurrentChapter().CurrentDayId = currentDay;
    }
}
