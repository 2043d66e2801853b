/*
 * Tracks a player's progress through a pack of safes. Each safe needs a set number of keys, and
 * the player earns one key per completed level. A safe moves from Locked to Unlocked, Opened and
 * then Devastated. CreateSafes builds the Safe objects from pack settings; each safe takes its
 * level ids from the settings, or draws random level numbers that skip numbers already taken by
 * earlier safes in the pack. Per safe, calls go CompleteCurrentLevel until unlocked, then
 * OpenCurrentSafe, then DevastateCurrentSafe, which moves on to the next safe or the next pack.
 * ApplySaves restores saved progress.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SafesController
{
    [Serializable]
    public class SafeSettings
    {
        /// <summary>
        /// Number of keys needed to unlock; also the count of random levels drawn when LevelIds is
        /// empty.
        /// </summary>
        public int KeysAmount;
        /// <summary>
        /// Random level numbers are drawn from RandomRangeMin inclusive up to RandomRangeMax
        /// exclusive.
        /// </summary>
        public int RandomRangeMin;
        public int RandomRangeMax;
        public string RewardMailId;
        public List<string> LevelIds;
    }

    [Serializable]
    public class SafePackSettings
    {
        public string Id;
        public int Duration;
        public SafeSettings[] SafesSettings;
    }

    public enum SafeState
    {
        NotAvailable,
        Locked,
        Unlocked,
        Opened,
        Devastated
    }

    public class Safe
    {
        public SafeState State;
        /// <summary>
        /// NotAvailable and Devastated are the inactive states; Locked, Unlocked and Opened count
        /// as active.
        /// </summary>
        public bool IsActive => State != SafeState.NotAvailable && State != SafeState.Devastated;
        public string RewardMailId => _settings.RewardMailId;
        public int UnlockKeysAmount => _settings.KeysAmount;
        public List<string> Levels { get { return _levels; } set { _levels = value; } }

        private SafeSettings _settings;
        private List<string> _levels;

        public Safe(SafeSettings settings)
        {
            _settings = settings;
            _levels = new List<string>();

            // With an empty LevelIds list, KeysAmount level ids are generated, one key per level;
            // otherwise the configured ids are copied as given.
            if (_settings.LevelIds.Count == 0)
            {
                var randLevelNums = GenRandomLevelSequence(_settings.RandomRangeMin, _settings.RandomRangeMax, _settings.KeysAmount);
                for (int i = 0; i < randLevelNums.Length; ++i)
                {
                    _levels.Add(string.Format(RANDOM_LEVEL_FORMAT, randLevelNums[i]));
                }
            }
            else
            {
                _levels.AddRange(_settings.LevelIds);
            }
        }
    }

    public event Action OnChangeProgress;

    /// <summary>
    /// D3 pads the number to three digits, so 7 becomes "st007" and 123 becomes "st123".
    /// </summary>
    private const string RANDOM_LEVEL_FORMAT = "st{0:D3}";
    private List<Safe> _safes = new List<Safe>();
    private string _currentSafePackId;
    private int _currentSafeNum;
    private int _currentLevelNum;
    private int _collectedKeysAmount;
    private int _createTime;
    /// <summary>
    /// Static, so it is shared across instances. CreateSafes clears it, which means only numbers
    /// drawn earlier in the same pack are avoided.
    /// </summary>
    private static List<int> _takedLevelNums = new List<int>();

    public bool IsActive => !string.IsNullOrEmpty(_currentSafePackId);
    public List<Safe> Safes => _safes;
    public string CurrentSafePackId => _currentSafePackId;
    public int CurrentSafeNum => _currentSafeNum;
    public int CurrentLevelNum => _currentLevelNum;
    public Safe CurrentSafe => _safes[_currentSafeNum];
    /// <summary>
    /// Null when the current safe is the last one in the pack.
    /// </summary>
    public Safe NextSafe => (_currentSafeNum + 1 < _safes.Count) ? _safes[_currentSafeNum + 1] : null;
    public int CollectedKeysAmount => _collectedKeysAmount;
    public int TargetKeysAmount => CurrentSafe.UnlockKeysAmount;
    public int CreateTime => _createTime;

    private static int[] GenRandomLevelSequence(int min, int max, int count)
    {
        // Holds min to max-1; for min 1 and max 6 that is {1,2,3,4,5}.
        int[] retValues = new int[max - min];
        for (var i = 0; i < retValues.Length; ++i)
        {
            retValues[i] = min + i;
        }

        var randIdx = 0;
        var reserve = 0;
        for (int i = 0, l = retValues.Length; i < l; ++i)
        {
            // The int overload of Random.Range excludes its upper bound, so randIdx is always a
            // valid index.
            randIdx = UnityEngine.Random.Range(0, l);
            reserve = retValues[i];
            retValues[i] = retValues[randIdx];
            retValues[randIdx] = reserve;
        }

        // Every value in use, from index trueLastElemIdx + 1 to the end, is a taken number.
        // Example: [3,1,4,2] with 1 taken: at i=1 the 1 swaps with index 3, giving [3,2,4,1], and
        // the free numbers now lead the array.
        int rightElemIdx = retValues.Length - 1;
        int trueLastElemIdx = rightElemIdx;
        for(int i = rightElemIdx; i >= 0; --i)
        {
            bool isAlreadyTaked = _takedLevelNums.Contains(retValues[i]);
            if (isAlreadyTaked)
            {
                if (i != trueLastElemIdx)
                {
                    reserve = retValues[i];
                    retValues[i] = retValues[trueLastElemIdx];
                    retValues[trueLastElemIdx] = reserve;
                }
                --trueLastElemIdx;
            }
        }

        // Keeps the first count values, which are free numbers where enough exist. If count
        // exceeds max-min, Resize pads the array with zeros.
        Array.Resize(ref retValues, count);
        // Recording the result stops later safes in this pack from drawing the same levels.
        _takedLevelNums.AddRange(retValues);
        return retValues;
    }

    public void Start()
    {
        // A new pack is built when none is active, or when the current safe is index 2 and is
        // devastated.
        if (!IsActive || (_currentSafeNum == 2 && CurrentSafe.State == SafeState.Devastated))
        {
            var safesSettings = ResourceManager.GetSafesSettings();
            if (string.IsNullOrEmpty(_currentSafePackId))
            {
                CreateSafes(safesSettings.GetPackByNum(0));
            }
            else
            {
                SafePackSettings nextSafePackSettings = GetNextSafePackSettings();
                if (nextSafePackSettings != null)
                {
                    CreateSafes(nextSafePackSettings);
                }
            }

            InvokeChangeProgress();
        }
    }

    public void CreateSafes(SafePackSettings packSettings)
    {
        _safes = new List<Safe>();
        _currentSafePackId = packSettings.Id;
        // Cleared before any Safe is constructed, so the first safe of the pack can draw from the
        // whole range again.
        _takedLevelNums.Clear();

        foreach (var settings in packSettings.SafesSettings)
        {
            _safes.Add(new Safe(settings));
        }
        _currentSafeNum = 0;
        _currentLevelNum = 0;
        _collectedKeysAmount = 0;
        // Only the first safe becomes Locked; the rest keep the enum default NotAvailable until
        // DevastateCurrentSafe reaches them.
        _safes[_currentSafeNum].State = SafeState.Locked;
        _createTime = DateTimeUtils.GetCurrentTime(true);
    }

    public string GetCurrentLevelId()
    {
        var safe = _safes[_currentSafeNum];
        if (safe != null)
        {
            // _currentLevelNum counts the levels completed on this safe, so it indexes the next
            // level to play.
            return safe.Levels[_currentLevelNum];
        }
        return null;
    }

    public List<MailRewardBase> GetCurrentSafeRewardsInfo()
    {
        var safe = _safes[_currentSafeNum];
        var mail = GameController.Instance.MailSystem.GetMailById(safe.RewardMailId);
        if (mail != null)
        {
            return mail.Rewards;
        }
        return null;
    }

    public bool CanOpenCurrentSafe()
    {
        return CurrentSafe.State == SafeState.Unlocked && CollectedKeysAmount >= TargetKeysAmount;
    }

    public void CompleteCurrentLevel()
    {
        var safe = _safes[_currentSafeNum];
        if (safe != null)
        {
            // One key per level. With KeysAmount 3, the third call brings the count to 3 and
            // unlocks the safe.
            _collectedKeysAmount++;
            _currentLevelNum++;

            if (_collectedKeysAmount >= safe.UnlockKeysAmount)
            {
                ChangeSafeState(CurrentSafe, SafeState.Unlocked);
            }
            InvokeChangeProgress();
        }
    }

    public void OpenCurrentSafe()
    {
        var safe = _safes[_currentSafeNum];
        if (safe != null)
        {
            // Does not check CanOpenCurrentSafe. Keys reset here, while the level index resets
            // only on devastation.
            ChangeSafeState(CurrentSafe, SafeState.Opened);
            _collectedKeysAmount = 0;
            InvokeChangeProgress();
        }
    }

    public void DevastateCurrentSafe()
    {
        var safe = _safes[_currentSafeNum];
        if (safe != null)
        {
            // The reward mail is granted here, at devastation, not when the safe is opened.
            GameController.Instance.AddMail(safe.RewardMailId);
            ChangeSafeState(CurrentSafe, SafeState.Devastated);
            _currentLevelNum = 0;

            _currentSafeNum++;
            if (_currentSafeNum >= _safes.Count)
            {
                // Past the last safe, a new pack replaces this one; CreateSafes also resets the
                // counters and locks the new first safe.
                CreateSafes(GetNextSafePackSettings());
            }
            else
            {
                ChangeSafeState(CurrentSafe, SafeState.Locked);
            }
            InvokeChangeProgress();
        }
    }

    private SafePackSettings GetNextSafePackSettings()
    {
        var safesSettings = ResourceManager.GetSafesSettings();
        // Takes the pack after the current one; when no pack follows, the ?? falls back to pack 0,
        // so the packs cycle.
        var nextSafePackSettings = safesSettings.GetPackByNum(safesSettings.GetPackNumById(_currentSafePackId) + 1) ?? safesSettings.GetPackByNum(0);
        return nextSafePackSettings;
    }

    private void ChangeSafeState(Safe safe, SafeState state)
    {
        safe.State = state;
    }

    private void InvokeChangeProgress()
    {
        OnChangeProgress?.Invoke();
    }

    public void ApplySaves(SafesData data)
    {
        if (string.IsNullOrEmpty(data.SafePackId))
        {
            return;
        }

        // A different pack is rebuilt from its settings, which draws fresh random levels; the
        // saved levels below then overwrite them.
        if (_currentSafePackId != data.SafePackId)
        {
            _currentSafePackId = data.SafePackId;

            var safesSettings = ResourceManager.GetSafesSettings();
            CreateSafes(safesSettings.GetPackById(_currentSafePackId));
        }

        _currentSafeNum = data.SafeNum;
        _currentLevelNum = data.LevelNum;
        _collectedKeysAmount = data.CollectedKeys;
        _createTime = data.CreateTime;

        // Both loops stop at the shorter of the safe list and the saved list, so extra entries on
        // either side are ignored.
        for (var i = 0; (i < _safes.Count) && (i < data.SafeStates.Count); ++i)
        {
            _safes[i].State = data.SafeStates[i];
        }

        if (data.SafeLevels != null)
        {
            for (var i = 0; (i < _safes.Count) && (i < data.SafeLevels.Count); ++i)
            {
                // Replaces the generated level lists, so a restored pack plays the same levels it
                // had before saving.
                _safes[i].Levels = data.SafeLevels[i].Ids;
            }
        }

        InvokeChangeProgress();
    }
}
