/*
 * Keeps one FeedableCharacter record per pet and moves it through choosing a feed, feeding and
 * taking the reward. SetFeedableCharacters takes saved records and adds a fresh one for each
 * configured pet that lacks one. SelectFeed, FeedCharacter and ReceiveReward each change one
 * record, then call Changed, which saves all storage and notifies open windows. FeedCharacter runs
 * IsFeedable first, so a feeding counts only when the server time is reliable and the cooldown has
 * ended.
 */
using System.Collections.Generic;
using Assets.Scripts.Core;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;
using UnityEngine;

// Pets' feeding: a selected feed may be given once its cooldown (server time) is over; enough feedings earn a reward.
public class FeedingController : MonoSingleton<FeedingController>
{
    public const string SETTINGS_NAME = "CharacterFeedingAssetsStorage";

    private readonly List<FeedableCharacter> _characters = new List<FeedableCharacter>();
    private CharacterFeedingAssetsStorage _settings;

    private CharacterFeedingAssetsStorage Settings
    {
        get
        {
            // Cached after the first successful lookup; a null result is looked up again on the
            // next access.
            if (_settings == null)
            {
                _settings = AssetBundlesLoader.Instance.GetCharacterFeedingAssetsStorage(null, SETTINGS_NAME);
            }
            return _settings;
        }
    }

    protected override void Init()
    {
        base.Init();
        // Starts with an empty list, so every configured pet gets a fresh record; a later call
        // with saved records replaces them.
        SetFeedableCharacters(new FeedableCharacter[0]);
    }

    public IEnumerable<FeedableCharacter> GetFeedableCharacters()
    {
        return _characters;
    }

    public void SetFeedableCharacters(IEnumerable<FeedableCharacter> characters)
    {
        _characters.Clear();
        _characters.AddRange(characters);
        if (Settings == null)
        {
            return;
        }
        foreach (var pet in Settings.pets)
        {
            // Get returns the first record with this key, so a pet that came with a saved record
            // keeps it instead of getting a fresh one.
            if (Get(pet.PetKey) == null)
            {
                _characters.Add(new FeedableCharacter(pet.PetKey, 0, 0, null, null, FeedableCharacterState.Feeding, pet.type));
            }
        }
    }

    public CharacterFeedAsset GetFeedAssetByFeedName(string feedName)
    {
        return Settings != null ? Settings.feeds.Find(x => x.FeedName == feedName) : null;
    }

    public bool IsFeedSelected(string feedKey)
    {
        return _characters.Exists(x => x.CurrentFeed == feedKey);
    }

    public void SelectFeed(string feedKey)
    {
        var feed = GetFeedAssetByFeedName(feedKey);
        var character = feed != null ? Get(feed.PetKey) : null;
        // Nothing changes and nothing is saved for a feed missing from settings, for a pet with no
        // record, or when the current feed is chosen again.
        if (character == null || character.CurrentFeed == feedKey)
        {
            return;
        }
        character.PrevFeed = character.CurrentFeed;
        character.CurrentFeed = feedKey;
        Changed(character);
    }

    public FeedCharacterResult IsFeedable(string petKey)
    {
        var character = Get(petKey);
        // These checks come before the server time is read, so a pet with no feed or an untaken
        // reward reads as NoFeed even when the time is unreliable.
        if (character == null || string.IsNullOrEmpty(character.CurrentFeed) || character.State == FeedableCharacterState.RewardReceived)
        {
            return FeedCharacterResult.NoFeed;
        }
        var time = GameServer.Instance.GetServerTime();
        if (time.status != GameServerTimerStatus.Reliable)
        {
            return FeedCharacterResult.TimeIsNotReliable;
        }
        // E.g. with CooldownEnd 1000, time 999 gives Cooldown and time 1000 gives CanFeed.
        return time.value < character.CooldownEnd ? FeedCharacterResult.Cooldown : FeedCharacterResult.CanFeed;
    }

    public void FeedCharacter(string petKey)
    {
        if (IsFeedable(petKey) != FeedCharacterResult.CanFeed)
        {
            return;
        }
        var character = Get(petKey);
        var feed = GetFeedAssetByFeedName(character.CurrentFeed);
        // Counts from the server time of this call; a feed missing from settings adds no cooldown.
        // E.g. time 5000 with CooldownInSecs 3600 gives 8600.
        character.CooldownEnd = GameServer.Instance.GetServerTime().value + (feed != null ? feed.CooldownInSecs : 0);
        character.FeedTimes++;
        var pet = GetPetSettings(petKey);
        // With FeedTimesForReward 3, the third feeding sets RewardReceived, and IsFeedable then
        // answers NoFeed until ReceiveReward. A pet missing from settings never gets there.
        if (pet != null && character.FeedTimes >= pet.FeedTimesForReward)
        {
            character.State = FeedableCharacterState.RewardReceived;
        }
        Changed(character);

        var actions = ActionManager.Instance;
        // The cutscene name is built from the pet key. The cutscene starts only if its actions
        // could be read, and the save and notification have already happened.
        if (actions != null && actions.ReadFromScriptableObject(string.Format(Constants.CHARACTER_FEED_CUTSCENE_NAME, petKey), new Quest(), true))
        {
            actions.Start();
        }
    }

    public void ReceiveReward(string petKey)
    {
        var character = Get(petKey);
        if (character == null || character.State != FeedableCharacterState.RewardReceived)
        {
            return;
        }
        // State and count are reset even when the pet has no configured reward or its value is 0,
        // so feeding begins again.
        character.State = FeedableCharacterState.Feeding;
        character.FeedTimes = 0;
        var pet = GetPetSettings(petKey);
        if (pet != null && pet.RewardValue > 0)
        {
            GameController.Instance.AddRewardCurrency(pet.RewardValue, pet.RewardType, CurrencySource.PetFeed);
        }
        Changed(character);
    }

    public int GetFeedTimes(string petKey)
    {
        var character = Get(petKey);
        return character != null ? character.FeedTimes : 0;
    }

    public FeedableCharacterState GetFeedableState(string petKey)
    {
        var character = Get(petKey);
        return character != null ? character.State : FeedableCharacterState.Feeding;
    }

    public int GetCooldownEnd(string petKey)
    {
        var character = Get(petKey);
        return character != null ? character.CooldownEnd : 0;
    }

    private FeedableCharacter Get(string petKey)
    {
        return _characters.Find(x => x.PetKey == petKey);
    }

    private CharacterFeedingAssetsStorage.FeedablePet GetPetSettings(string petKey)
    {
        return Settings != null ? Settings.pets.Find(x => x.PetKey == petKey) : null;
    }

    private void Changed(FeedableCharacter character)
    {
        StorageController.Instance.SaveAll();
        // Saving happens on every change; windows are told only when the main UI exists.
        if (UIMainController.HasInstance)
        {
            UIMainController.Instance.NotifyActiveWindows(new UICharacterFeedingUpdatedArgs
            {
                eventType = UIEventType.CharacterFeedingUpdated,
                characterName = character.PetKey,
                feedName = character.CurrentFeed,
                prevFeed = character.PrevFeed,
                type = character.type
            });
        }
    }
}
