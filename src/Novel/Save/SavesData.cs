/*
 * Holds the whole save state as one serializable object: progress, mails, scheduled FUEs,
 * boosters, characters, locations, quests, journal, magic box, input, IAP history and further
 * blocks. Fix must run on a new or freshly deserialized instance before the helper methods,
 * because the helpers use the lists without null checks. UpdateCharactersData and
 * UpdateQuestsBlock copy live state from the GameController and QuestSystem singletons into the
 * save lists. The other helpers add, find and remove entries keyed by name, id or booster type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Quests;
using CharacterSystem;
using UnityEngine;

[Serializable]
public class SavesData
{
    /// <summary>
    /// Format version of the save; UpdateVersions sets it to 2.
    /// </summary>
    public int Version;
    public ProgressData Progress;

    public List <MailSaveItem> Mails;

    public List <ScheduledFUESaveItem> ScheduledFUEs;
    public List <string>               Fixes;

    public List <BoostsV3SaveItem>   BoostsV3;
    public List <CharacterSaveItem>  CharactersData;
    public List <LocationSaveItem>   LocationBlock;
    public List <QuestPackSaveItem>  QuestsBlock;
    public JournalBlock              JournalBlock;
    public MagicBoxBlock             MagicBoxBlock;
    public List <InputSaveItem>      InputBlock;
    public IAPHistory                IAPHistoryBlock;
    public ABSavesData               ABT;
    public GameResourcesBlock        GR;
    public RouletteBlock             Roulette;
    /// <summary>
    /// Marked NonSerialized, so serializers that honour the attribute leave it out of the saved
    /// data.
    /// </summary>
    [NonSerialized]
    public long                      LastSaveDate;

    #region Mails

    /// <summary>
    /// Duplicates are not checked, so adding the same id twice stores two entries; RemoveMail later
    /// removes all of them.
    /// </summary>
    public void AddMail(string id)
    {
        this.Mails.Add(new MailSaveItem() {Name = id});
    }

    public bool ContainsMail(string id)
    {
        // The comparison runs as id.Equals(x.Name), so an entry with a null Name simply does not
        // match, while a null id throws as soon as the list has an entry.
        return this.Mails.Exists(x => id.Equals(x.Name));
    }

    public void RemoveMail(string id)
    {
        this.Mails.RemoveAll(x => id.Equals(x.Name));
    }

    /// <summary>
    /// The Select is lazy: it reflects Mails as it is when enumerated, and changing Mails during
    /// that enumeration throws InvalidOperationException.
    /// </summary>
    public IEnumerable <string> GetMailIds()
    {
        return this.Mails.Select(x => x.Name);
    }

    #endregion

    #region FUE

    /// <summary>
    /// No duplicate check; ContainsScheduledFUE and RemoveScheduledFUE match by the same name
    /// comparison, and the removal clears every copy.
    /// </summary>
    public void AddScheduledFUE(string fueName)
    {
        this.ScheduledFUEs.Add(new ScheduledFUESaveItem() {name = fueName});
    }

    public bool ContainsScheduledFUE(string fueName)
    {
        return this.ScheduledFUEs.Exists(x => fueName.Equals(x.name));
    }

    public void RemoveScheduledFUE(string fueName)
    {
        this.ScheduledFUEs.RemoveAll(x => fueName.Equals(x.name));
    }

    #endregion

    #region Boosters

    public bool ContainsBooster(BoosterType type)
    {
        return this.BoostsV3.Exists(x => type == x.GetBoosterType());
    }

    /// <summary>
    /// Adds to the first entry whose booster type matches, creating and appending that entry first
    /// if none exists. A negative amount lowers Count, and the entry stays even at zero or below,
    /// since only UseBooster removes entries.
    /// </summary>
    public void AddBooster(BoosterType type, int amount)
    {
        BoostsV3SaveItem item = this.BoostsV3.FirstOrDefault(x => type == x.GetBoosterType());

        if (item == null)
        {
            item = new BoostsV3SaveItem() {Type = (int) type};
            this.BoostsV3.Add(item);
        }

        item.Count += amount;
    }

    /// <summary>
    /// Reads only the first matching entry and returns 0 when the type is absent.
    /// </summary>
    public int GetBoosterCount(BoosterType type)
    {
        var item = this.BoostsV3.FirstOrDefault(x => type == x.GetBoosterType());

        return item == null ? 0 : item.Count;
    }

    /// <summary>
    /// Consumes one unit from the first matching entry. For example, with Count 1 it becomes 0, the
    /// entry is removed and the method returns true. With no entry, or a Count of 0 or less,
    /// nothing changes and it returns false.
    /// </summary>
    public bool UseBooster(BoosterType type)
    {
        bool result = false;

        var item = this.BoostsV3.FirstOrDefault(x => type == x.GetBoosterType());

        if (item != null && item.Count > 0)
        {
            item.Count--;

            if (item.Count == 0)
            {
                this.BoostsV3.Remove(item);
            }

            result = true;
        }

        return result;
    }

    /// <summary>
    /// Entries left at zero or below by a negative AddBooster are not counted as existing.
    /// </summary>
    public bool IsAnyBoosterExists()
    {
        return this.BoostsV3.Any(x => x.Count > 0);
    }

    #endregion

    #region Characters

    /// <summary>
    /// Refreshes position, rotation, idle flag and prefab name only for characters that already
    /// have a CharactersData entry matched by key name. Live characters without an entry are not
    /// added, and entries for characters absent from the scene are left as they are.
    /// </summary>
    public void UpdateCharactersData()
    {
        var cachedHumans = MonoSingleton <GameController>.Instance.GetAllCharacters();

        foreach (var mChar in cachedHumans)
        {
            // A listed character with no scene object is skipped; it is logged only when the
            // general settings enable debug mode.
            if (mChar.Value == null)
            {
                if (ResourceManager.GetGeneralSettings().DebugMode)
                    Debug.LogFormat("Character {0} has in charactersList, but not been in the scene", mChar);
                continue;
            }

            var item = this.CharactersData.FirstOrDefault(x => mChar.Key.Equals(x.Name));

            if (item != null)
            {
                item.SetPosition(mChar.Value.GetPosition());
                item.SetRotation(mChar.Value.GetRotation());
                item.IdleEnabled = mChar.Value.CharacterAI != null && mChar.Value.CharacterAI.IsEnabled;
                item.PrefabName = mChar.Value.gameObject.name;
            }
        }
    }

    /// <summary>
    /// Upserts by characterName: it reuses the first matching entry or appends a new one, then
    /// overwrites its prefab name, idle flag, position and rotation from the live character.
    /// </summary>
    public void AddCharactersData(BaseCharacter chr)
    {
        var item = this.CharactersData.FirstOrDefault(x => chr.characterName.Equals(x.Name));

        if (item == null)
        {
            item = new CharacterSaveItem() {Name = chr.characterName};
            this.CharactersData.Add(item);
        }

        item.PrefabName = chr.gameObject.name;
        item.IdleEnabled = chr.CharacterAI != null && chr.CharacterAI.IsEnabled;
        item.SetPosition(chr.GetPosition());
        item.SetRotation(chr.GetRotation());
    }

    public bool IsCharacterInCacheByName(string name)
    {
        return this.CharactersData.Exists(x => name.Equals(x.Name));
    }

    /// <summary>
    /// Removes every entry with the character's name, not just the first.
    /// </summary>
    public void RemoveCharacterFromCache(BaseCharacter chr)
    {
        this.CharactersData.RemoveAll(x => chr.characterName.Equals(x.Name));
    }

    #endregion

    #region Quests

    /// <summary>
    /// Rebuilds QuestsBlock from scratch on each call, so entries for chapters no longer in
    /// QuestSystem disappear. Only the current chapter's pack gets Current and CurrentDay set; the
    /// other packs keep their defaults.
    /// </summary>
    public void UpdateQuestsBlock()
    {
        this.QuestsBlock.Clear();

        foreach (KeyValuePair<string, Chapter> pair in MonoSingleton <QuestSystem>.Instance.Chapters)
        {
            var currPack = new QuestPackSaveItem {Name = pair.Key};
            if (MonoSingleton <QuestSystem>.Instance.CurrentChaperId == pair.Key)
            {
                currPack.Current    = true;
                currPack.CurrentDay = MonoSingleton <QuestSystem>.Instance.GetCurrentChapter().CurrentDayId;
            }

            currPack.Quests = new List <QuestSaveItem>();

            foreach (KeyValuePair<int, Day> subPair in pair.Value.Days)
            {
                foreach (KeyValuePair<string, Quest> subSubPair in subPair.Value.Quests)
                {
                    // Quests still NOT_STARTED are left out, so a load sees only quests that had
                    // started or progressed.
                    if (subSubPair.Value.Status != QUEST_STATUS.NOT_STARTED)
                    {
                        var saveItem = this.CreateQuestSaveItem(subSubPair.Value);

                        currPack.Quests.Add(saveItem);
                    }
                }
            }

            this.QuestsBlock.Add(currPack);
        }
    }

    /// <summary>
    /// Copies TimedBuilding only when it is non-empty, which leaves the save item's own default in
    /// place otherwise; the end time comes from GetEndTime rather than from a stored field.
    /// </summary>
    private QuestSaveItem CreateQuestSaveItem(Quest q)
    {
        var saveItem = new QuestSaveItem();

        saveItem.Id = q.Id;

        saveItem.Status = q.Status;

        if (!string.IsNullOrEmpty(q.TimedBuilding))
        {
            saveItem.TimedBuilding = q.TimedBuilding;
        }

        saveItem.EndTime = q.GetEndTime();

        saveItem.DurationTotal = q.DurationTotal;

        return saveItem;
    }

    #endregion

    #region Input

    /// <summary>
    /// Returns an empty string both when the key is missing and when the stored value is null, so
    /// callers cannot tell the two cases apart.
    /// </summary>
    public string GetUserInput(string key)
    {
        var item = InputBlock.FirstOrDefault(x => key.Equals(x.id));

        string result;

        if (item != null)
            result = item.value ?? string.Empty;
        else
            result = string.Empty;

        return result;
    }

    /// <summary>
    /// Only the exact empty string is rejected as a key. Any other key updates the first matching
    /// entry in place or appends a new one, and the stored value may be null.
    /// </summary>
    public void SetUserInput(string key, string value)
    {
        if (key == string.Empty)
            return;

        var item = InputBlock.FirstOrDefault(x => key.Equals(x.id));

        if (item == null)
        {
            this.InputBlock.Add(new InputSaveItem() {id = key, value = value});
        }
        else
        {
            item.value = value;
        }
    }

    #endregion

    /// <summary>
    /// Replaces each null section with an empty instance and never overwrites one that is present,
    /// so calling it repeatedly is harmless. The helper methods above depend on the lists it
    /// creates.
    /// </summary>
    public void Fix()
    {
        if (this.Progress == null)
        {
            this.Progress = new ProgressData();
        }

        if (this.Mails == null)
        {
            this.Mails = new List <MailSaveItem>();
        }

        if (this.ScheduledFUEs == null)
        {
            this.ScheduledFUEs = new List <ScheduledFUESaveItem>();
        }

        if (this.Fixes == null)
        {
            this.Fixes = new List <string>();
        }

        if (this.BoostsV3 == null)
        {
            this.BoostsV3 = new List <BoostsV3SaveItem>();
        }

        if (this.CharactersData == null)
        {
            this.CharactersData = new List <CharacterSaveItem>();
        }

        if (this.LocationBlock == null)
        {
            this.LocationBlock = new List <LocationSaveItem>();
        }

        if (this.QuestsBlock == null)
        {
            this.QuestsBlock = new List <QuestPackSaveItem>();
        }

        if (this.InputBlock == null)
        {
            this.InputBlock = new List <InputSaveItem>();
        }

        if (this.IAPHistoryBlock == null)
        {
            this.IAPHistoryBlock = new IAPHistory();
        }

        if (this.ABT == null)
        {
            this.ABT = new ABSavesData();
        }

        if (this.GR == null)
        {
            this.GR = new GameResourcesBlock();
        }

        if (this.Roulette == null)
        {
            this.Roulette = new RouletteBlock();
        }

        // The nested repairs run last because they also fill lists inside JournalBlock and
        // MagicBoxBlock when those blocks already exist.
        this.FixJournal();

        this.FixMagicBox();

        this.FixInvitation();
    }

    /// <summary>
    /// An existing JournalBlock with null stories, Friends or Historical lists is repaired too, not
    /// only a missing block.
    /// </summary>
    private void FixJournal()
    {
        if (this.JournalBlock == null)
        {
            this.JournalBlock = new JournalBlock();
        }

        if (this.JournalBlock.stories == null)
        {
            this.JournalBlock.stories = new List <JournalStorySaveItem>();
        }

        if (this.JournalBlock.Friends == null)
        {
            this.JournalBlock.Friends = new List <JournalFriendSaveItem>();
        }

        if (this.JournalBlock.Historical == null)
        {
            this.JournalBlock.Historical = new List <HistoricalPhotoSaveItem>();
        }
    }

    /// <summary>
    /// Creates a missing block, then fills any of its five null lists. Note that PetSkins uses the
    /// same CharacterSkinSaveItem list type as CharacterSkins.
    /// </summary>
    private void FixMagicBox()
    {
        if (this.MagicBoxBlock == null)
        {
            this.MagicBoxBlock = new MagicBoxBlock();
        }

        if (this.MagicBoxBlock.CharacterSkins == null)
        {
            this.MagicBoxBlock.CharacterSkins = new List <CharacterSkinSaveItem>();
        }

        if (this.MagicBoxBlock.PetSkins == null)
        {
            this.MagicBoxBlock.PetSkins = new List <CharacterSkinSaveItem>();
        }

        if (this.MagicBoxBlock.PetAnimals == null)
        {
            this.MagicBoxBlock.PetAnimals = new List <PetAnimalSaveItem>();
        }

        if (this.MagicBoxBlock.MyShop == null)
        {
            this.MagicBoxBlock.MyShop = new List <MyShopSaveItem>();
        }

        if (this.MagicBoxBlock.MyGarden == null)
        {
            this.MagicBoxBlock.MyGarden = new List <MyGardenSaveItem>();
        }
    }

	private void FixInvitation()
	{
	}

    /// <summary>
    /// Sets the version to 2 unconditionally, whatever value was loaded.
    /// </summary>
    public void UpdateVersions()
    {
        this.Version = 2;
    }
}
