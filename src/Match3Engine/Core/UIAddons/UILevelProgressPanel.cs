/*
 * Drives the match-3 level panel: level number, moves left or time left, goal text, one collect
 * slot per chip id, and one decorative character. On Start it picks the character index. When a
 * quest system exists, a named quest that is not complete forces index 1 and a completed one picks
 * at random. It then deactivates every character and activates only the chosen one. Slots live in
 * a dictionary keyed by chip id: AddSlot creates them, GetSlot looks them up, and ResetAll
 * destroys them.
 */
using System.Collections.Generic;
using Assets.Scripts.Quests;
using Match3Engine;
using TMPro;
using UnityEngine;

public class UILevelProgressPanel : MonoBehaviour
{
    public TMP_Text LevelNumLabel;
    public TMP_Text MovesCountLabel;
    public TMP_Text TimeLeftLabel;
    public TMP_Text GoalsTextLabel;
    public RectTransform MovesCountRect;
    public Transform CollectSlotsContainer;
    public GameObject CollectSlotTemplate;
    public Character[] Characters;
    /// <summary>
    /// Index into both Characters and the character sound table. Without a quest system, the
    /// inspector value is kept.
    /// </summary>
    public int currentCharacterNum;
    
    /// <summary>
    /// Keyed by chip id; Dictionary.Add throws if the same chip is added twice before ResetAll.
    /// </summary>
    private Dictionary<int, UICollectTaskInfo> _slots = new Dictionary<int, UICollectTaskInfo>();

    [System.Serializable]
    public class Character
    {
        public SpineCharacterAnimator Animator;
        public bool SoundDisabled;
        public float SoundDelay;
    }
    
    private void Start()
    {
        if (MonoSingleton<QuestSystem>.HasInstance)
        {
            var questHandler = MonoSingleton<QuestSystem>.Instance;
            var quest = questHandler.GetQuestByName("L1Q10OpenNextExpansion");
            if (quest != null)
            {
                // The integer Random.Range excludes its maximum, so any valid index from 0 to
                // Length - 1 can be chosen.
                currentCharacterNum = quest.Status != Quest.State.Complete ? 1 : Random.Range(0, Characters.Length);
            }
            else
            {
                // If the quest is unknown, the panel falls back to character 1.
                currentCharacterNum = 1;
            }
        }
        foreach (var character in Characters)
        {
            character.Animator.gameObject.SetActive(false);
        }
        InitActiveCharacter();
    }

    public void Show()
    {
        if (!isActiveAndEnabled)
            gameObject.SetActive(true);
    }

    public void Hide()
    {
        if (isActiveAndEnabled)
            gameObject.SetActive(false);
    }

    public void HideCollectSlots()
    {
        foreach (var slot in _slots)
            slot.Value.gameObject.SetActive(false);
    }

    public void SetLevelNum(int levelNum)
    {
        LevelNumLabel.text = LevelLoadController.GetCurrentLevelNum(levelNum).ToString();
    }

    public void SetMovesCount(int count)
    {
        // Negative counts are shown as 0.
        MovesCountLabel.text = Mathf.Max(count, 0).ToString();
    }

    public void SetGoalsText(string TextKey)
    {
        GoalsTextLabel.text = Language.Get(TextKey, "Common");
    }

    public void SetTimeLeft(float time)
    {
        TimeLeftLabel.text = ToTimerFormat(Mathf.Max(0, time));
    }

    /// <summary>
    /// Pads minutes and seconds to two digits: 125.7 s gives 2 and 5, shown as "02:05". Larger
    /// minutes keep every digit, so 6000 s shows "100:00".
    /// </summary>
    private string ToTimerFormat(float t)
    {
        var str_out = string.Empty;

        int minute = Mathf.FloorToInt(t / 60f);
        int second = Mathf.FloorToInt(t - minute * 60);

        str_out += minute;
        if (str_out.Length < 2) str_out = "0" + str_out;
        str_out += ":";
        if (second.ToString().Length < 2) str_out += "0";
        str_out += second;

        return str_out;
    }

    /// <summary>
    /// Shows either the moves block or the timer block by toggling the labels' parent objects.
    /// </summary>
    public void SetTimeLimitMode(bool enabled)
    {
        MovesCountLabel.transform.parent.gameObject.SetActive(!enabled);
        TimeLeftLabel.transform.parent.gameObject.SetActive(enabled);
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, but the dictionary is cleared now, so AddSlot
    /// may reuse the ids right away.
    /// </summary>
    public void ResetAll()
    {
        foreach (var slot in _slots)
            Destroy(slot.Value.gameObject);
        _slots.Clear();
    }

    public void PlayCharacterAction()
    {
        var currentCharacter = Characters[currentCharacterNum];
        currentCharacter.Animator.PlayActionAnimation();
        if (!currentCharacter.SoundDisabled)
        {
            // The sound is chosen with the same index as the character.
            AudioAssistant.ShotWithDelay(Constants.BlastCharacterAnimSounds[currentCharacterNum], 
                currentCharacter.SoundDelay);
        }
    }

    public UICollectTaskInfo AddSlot(int chipId)
    {
        var newGo = Instantiate(CollectSlotTemplate, CollectSlotsContainer, false);
        var newSlot = newGo.GetComponent<UICollectTaskInfo>();
        newSlot.SetIcon(chipId);
        _slots.Add(chipId, newSlot);
        return newSlot;
    }
    
    public UICollectTaskInfo GetSlot(int id)
    {
        // An empty dictionary returns null, the same result as an unknown id.
        if (_slots.Count == 0)
            return null;
        UICollectTaskInfo slot;
        return _slots.TryGetValue(id, out slot) ? slot : null;
    }

    /// <summary>
    /// Flips only the current character's visibility; the others stay inactive from Start.
    /// </summary>
    public void ToggleActiveCharacter()
    {
        var currCharacter = Characters[currentCharacterNum];
        currCharacter.Animator.gameObject.SetActive(!currCharacter.Animator.gameObject.activeSelf);
    }

    private void InitActiveCharacter()
    {
        var currCharacter = Characters[currentCharacterNum];
        currCharacter.Animator.gameObject.SetActive(true);
    }
}
