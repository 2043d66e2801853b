/*
 * Brings quest, building and character state in line with the player's current chapter and day.
 * The constructor snapshots the current location index, day id and quest database, so an instance
 * reflects the moment it was made. RepairSave first settles quest statuses, then rebuilds
 * buildings and missing characters for quests that end up Complete, so the second step depends on
 * the statuses the first one sets. Any exception is logged and swallowed, leaving changes made
 * before it in place.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Quests;
using System;
using System.Collections.Generic;
using UnityEngine;

public class RepairSaveManager
{
    public int locationIndex;
    public int currentDayId;
    public QuestsDatabase questsDatabase;
    public List<QuestsDatabase.CharacterQuest> characterQuests = new List<QuestsDatabase.CharacterQuest>();

    public RepairSaveManager()
    {
        locationIndex = QuestSystem.Instance.GetCurrentChapter().LocationIndex;
        currentDayId = QuestSystem.Instance.GetCurrentChapter().GetCurrentDay().Id;
        questsDatabase = AssetBundlesLoader.Instance.GetQuestsDatabase();
        characterQuests = questsDatabase.characterQuests;
    }

    public void RepairSave()
    {
        try
        {
            RepairQuests();
            RepairSaveByQuestInfo();
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }

    /// <summary>
    /// Only quests still Available are touched. A quest from an earlier location, or from an
    /// earlier day of the current location, is marked Complete, and each follow-up named in
    /// QuestsOnFinish that exists becomes Available.
    /// </summary>
    void RepairQuests()
    {
        var all = QuestSystem.Instance.AllQuests;
        // Statuses change while AllQuests is enumerated, so a follow-up reached later in this pass
        // can itself be completed, while one reached earlier waits for the next run.
        foreach(var q in all)
        {
            var quest = q.Value;
            if (quest.Status != Quest.State.Available)
            {
                continue;
            }

            if (quest.ParentDay == null)
            {
                continue;
            }

            if (quest.ParentDay.ParentChapter == null)
            {
                continue;
            }

            if (quest.ParentDay.ParentChapter.LocationIndex < locationIndex)
            {
                quest.Status = Quest.State.Complete;

                for (int i = 0; i < quest.QuestsOnFinish.Count; i++)
                {
                    var nextQuestName = quest.QuestsOnFinish[i];
                    var nextQuest = QuestSystem.Instance.GetQuestByName(nextQuestName);
                    if (nextQuest != null)
                    {
                        nextQuest.Status = Quest.State.Available;
                    }
                }
            }

            // A quest completed in the block above has a lower location index, so it cannot also
            // match this test.
            if (quest.ParentDay.ParentChapter.LocationIndex == locationIndex)
            {
                var id = quest.ParentDay.Id;
                if (id < currentDayId)
                {
                    quest.Status = Quest.State.Complete;

                    for (int i = 0; i < quest.QuestsOnFinish.Count; i++)
                    {
                        var nextQuestName = quest.QuestsOnFinish[i];
                        var nextQuest = QuestSystem.Instance.GetQuestByName(nextQuestName);
                        if (nextQuest != null)
                        {
                            nextQuest.Status = Quest.State.Available;
                        }
                    }
                }

                // On the current day a quest is completed only if none of its follow-ups is Locked
                // and none is an unresolved NEXTDAY name; e.g. QuestsOnFinish [B] with B Locked
                // keeps the quest Available, with B Available it becomes Complete.
                if (id == currentDayId)
                {
                    bool noLockedRelQuests = true;
                    for(int i = 0; i < quest.QuestsOnFinish.Count; i++)
                    {
                        var nextQuestName = quest.QuestsOnFinish[i];
                        var nextQuest = QuestSystem.Instance.GetQuestByName(nextQuestName);
                        if (nextQuest != null)
                        {
                            Debug.LogFormat("{0}:{1} => {2}:{3}", quest.Id, quest.Status, nextQuestName, nextQuest.Status);
                            if (nextQuest.Status == Quest.State.Locked)
                            {
                                noLockedRelQuests = false;
                                break;
                            }
                        }else if(nextQuestName == "NEXTDAY")
                        {
                            noLockedRelQuests = false;
                        }

                    }

                    if (noLockedRelQuests)
                    {
                        Debug.LogFormat("noLockedRelQuests {0}:{1} => Set Complete", quest.Id, quest.Status);
                        quest.Status = Quest.State.Complete;

                        for (int i = 0; i < quest.QuestsOnFinish.Count; i++)
                        {
                            var nextQuestName = quest.QuestsOnFinish[i];
                            var nextQuest = QuestSystem.Instance.GetQuestByName(nextQuestName);
                            if (nextQuest != null)
                            {
                                nextQuest.Status = Quest.State.Available;
                            }
                        }
                    }
                }
            }
        }
    }

    void RepairSaveByQuestInfo()
    {
        var settings = questsDatabase.quests;
        for (int i = 0; i < settings.Count; i++)
        {
            var questInfo = settings[i];
            var quest = QuestSystem.Instance.GetQuestByName(questInfo.id);
            // Each database id must resolve to a quest; a null result throws here and RepairSave
            // stops the remaining repairs.
            if (quest.Status != Quest.State.Complete)
            {
                continue;
            }

            RepairBuildings(questInfo);
        }

        // Runs once after all buildings, independent of the loop above.
        RepairCharacters();
    }

    /// <summary>
    /// Applies each building reward of a completed quest; missing buildings are logged and skipped,
    /// and customizable ones are left as they are.
    /// </summary>
    void RepairBuildings(QuestsDatabase.QuestInfo questInfo)
    {
        for (int i = 0; i < questInfo.buildings.Count; i++)
        {
            var questReward = questInfo.buildings[i];
            var building = GameController.Instance.Locations.GetBuildingByName(questReward.name);

            if (building == null)
            {
                Debug.LogFormat("Building not found {0}", questReward.name);
                continue;
            }

            if (building.IsCustomizable())
            {
                continue;
            }

            if (!string.IsNullOrEmpty(questReward.progressSkin))
            {
                // Already showing the reward skin, so nothing is rebuilt.
                if (questReward.progressSkin.Equals(building.CurrentSkin))
                {
                    continue;
                }
                building.CurrentSkin = questReward.progressSkin;
                building.Build();
            }
            else
            {
                // A reward without a progress skin turns the building customizable and puts on its
                // default customize skin.
                building.CurrentSkin = string.Empty;
                building.MakeCustomizeable();
                building.ChangeCustomizeSkin(building.GetDefaultCustomizeSkin().Name, BuildingTransitionType.MakeCustomizable);
            }
        }
    }

    void RepairCharacters()
    {
        for(int i = 0; i < characterQuests.Count; i++)
        {
            var charQuest = characterQuests[i];

            var quest = QuestSystem.Instance.GetQuestByName(charQuest.questKey);
            if(quest.Status == Quest.State.Complete)
            {
                var character = GameController.Instance.GetCharacterByName(charQuest.characterName);
                // Only characters absent from the scene are created, at the stored position with
                // Vector3.zero as the last argument; existing ones are left unchanged.
                if(character == null)
                {
                    GameController.Instance.CreateCharacterInScene(charQuest.characterName, charQuest.prefabName, charQuest.position, Vector3.zero);
                    // Looks the character up again to confirm creation worked before adding it to
                    // the storage cache; if it is still absent it is skipped.
                    var repairedChar = GameController.Instance.GetCharacterByName(charQuest.characterName);
                    if (repairedChar == null)
                    {
                        continue;
                    }
                    StorageController.Instance.AddCharactersInCache(repairedChar);
                }
            }
        }
    }
}
