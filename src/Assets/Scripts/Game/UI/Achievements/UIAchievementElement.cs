/*
 * Drives one row of the achievements list. Init binds the row to an achievement and sets its
 * localized text, icon and cup. UpdateUI decides from the achievement's reward and notify flags
 * whether the reward button, the reward preview or the completion check is shown, and
 * UpdateProgress fills the slider and the cup tier. Coroutines play the unlock reveal and, after a
 * reward claim, the button click, the gray-to-color icon fade, the cup reveal and the completion
 * check. At the end they call back into UpdateUI and start the journal's flying gift from this
 * row.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIAchievementElement : MonoBehaviour
{
    [SerializeField]
    private Image _image;
    [SerializeField]
    private GameObject _imageRoot;
    [SerializeField]
    private Image _imageGray;
    [SerializeField]
    private GameObject _imageGrayRoot;
    [SerializeField]
    private TMP_Text _header;
    [SerializeField]
    private TMP_Text _description;
    [SerializeField]
    private GameObject _progressBarRootObject;
    [SerializeField]
    private GameObject _rewardInfoRootObject;
    [SerializeField]
    private Image _progressLine;
    [SerializeField]
    private Slider _progressSlider;
    [SerializeField]
    private TMP_Text _progressText;
    [SerializeField]
    private GameObject _cupsRootObject;
    [SerializeField]
    private Image _bronzeCup;
    [SerializeField]
    private Image _silverCup;
    [SerializeField]
    private Image _goldCup;
    [SerializeField]
    private ParticleSystem _bronzeCupParticles;
    [SerializeField]
    private ParticleSystem _silverCupParticles;
    [SerializeField]
    private ParticleSystem _goldCupParticles;
    [SerializeField]
    private TMP_Text _reward;
    [SerializeField]
    private Button _getRewardButton;
    [SerializeField]
    private CanvasGroup _rewardGroup;
    [SerializeField]
    private Image _checkImage;
    [SerializeField]
    private RectTransform _rewardsLayoutGroup;
    [SerializeField] 
    private UIRewardItem[] _rewards;

    public ParticleSystem UnlockParticles;

    /// <summary>
    /// Seconds between cup reveals; each reveal is followed by one wait, so three new cups take 0.9
    /// s at the default.
    /// </summary>
    public float CupAppearingInterval = 0.3f;

    public LocalTweenSet GetRewardButtonAppearanceSet;
    public LocalTweenSet GetRewardButtonClickSet;
    public LocalTweenSet RewardPanelAppearanceSet;
    public LocalTweenSet CupAppearanceSet;
    
    [Header("Testing")]
    public bool TestMode;
    public AchievementCup TestCup;

    private Achievements.Achievement _achievment;
    private int _tasksCount;
    private int _tasksCompleted;
    private AchievementCup _cup;
    
    /// <summary>
    /// Called at the end of a non-test reward animation; Init adds UpdateUI each time it runs, so a
    /// second Init on the same row makes UpdateUI run twice.
    /// </summary>
    private System.Action OnRewardAnimationComplete;

    /// <summary>
    /// True while RewardAnimationRoutine runs; a run started meanwhile exits immediately.
    /// </summary>
    private bool _inAnimation;

    public AchievementId Id { get { return _achievment.Id; } }
    /// <summary>
    /// The same sprite goes to both the colored and the gray image, so the two differ only in how
    /// their images are set up.
    /// </summary>
    public string IconName { set { _image.sprite = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAsset<Sprite>("uibundle", string.Format("Assets/Prefabs/ResBundles/UI/AchievementsIcons/{0}.png", value), true); _imageGray.sprite = _image.sprite; } }
    public string Header { set { _header.text = value; } }
    public string Description { set { _description.text = value; } }
    /// <summary>
    /// Stores the tier for the cup animation and redraws the cup icons immediately.
    /// </summary>
    public AchievementCup Cup
    {
        set
        {
            _cup = value;
            UpdateCupsUI(_cup, _cupsRootObject, _bronzeCup, _silverCup, _goldCup);
        }
    }

    void OnEnable()
    {
        if (TestMode)
            StartCoroutine(UnlockAnimationRoutine());
    }

    /// <summary>
    /// Must run before UpdateUI, UpdateProgress, UpdateText or Id, because they all dereference the
    /// bound achievement.
    /// </summary>
    public void Init(Achievements.Achievement achievment)
    {
        _achievment = achievment;
        UpdateText();
        IconName = _achievment.Data.IconName;
        Cup = _achievment.Data.Cup;
        OnRewardAnimationComplete += UpdateUI;
    }

    public void UpdateText()
    {
        Header = Language.Get(string.Format("{0}.Title", _achievment.Id), "Achievments");
        Description = Language.Get(string.Format("{0}.Description", _achievment.Id), "Achievments");
    }

    public void OnGetRewardButtonClick()
    {
        // Rewards is read before Reward() runs, so the animation gets the count from before this
        // claim, or zero when nothing is bound. Its IsOneShot and Complete checks come after its
        // first wait and therefore see the state after the claim.
        StartCoroutine(RewardAnimationRoutine(_achievment == null ? 0 : _achievment.Rewards));
        
        if (_achievment != null)
        {
            _achievment.Reward();
        }
    }

    public void UpdateUI()
    {
        // The button shows only while rewards are pending and no notification is waiting. The
        // preview shows only for incomplete achievements with nothing pending, and the check only
        // for complete ones with nothing pending. Example: Complete true, HasRewards false and
        // HasNotify false shows just the check.
        _getRewardButton.gameObject.SetActive(_achievment.HasRewards && !_achievment.HasNotify);
        _getRewardButton.interactable = _achievment.HasRewards && !_achievment.HasNotify;
        _rewardInfoRootObject.gameObject.SetActive(!_achievment.Complete && !_achievment.HasRewards && !_achievment.HasNotify);
        _checkImage.gameObject.SetActive(_achievment.Complete && !_achievment.HasRewards && !_achievment.HasNotify);
        // The colored icon shows once Notices is positive, otherwise the gray one, so exactly one
        // of the two roots is active.
        _imageRoot.SetActive(_achievment.Notices > 0);
        _imageGrayRoot.SetActive(!_imageRoot.activeSelf);
        
        if (_rewardInfoRootObject.gameObject.activeSelf)
        {
            // The preview lists the rewards of the target reward mail. Slots beyond the mail's
            // reward count are hidden and rewards beyond the slot count are not shown. With no
            // mail id or no such mail the slots keep what they showed before.
            var mailId = _achievment.GetTargetRewardMailId();

            if (!string.IsNullOrEmpty(mailId))
            {
                var mail = MonoSingleton<GameController>.Instance.MailSystem.GetMailById(mailId);

                if (mail != null)
                {
                    for (int i = 0; i < _rewards.Length; i++)
                    {
                        if (i < mail.Rewards.Count)
                        {
                            _rewards[i].gameObject.SetActive(true);
                            _rewards[i].SetReward(mail.Rewards[i]);
                        }
                        else
                        {
                            _rewards[i].gameObject.SetActive(false);
                        }
                    }
                }
            }
            
            // Rebuilds the reward layout three times right away instead of waiting for the next
            // layout pass.
            for (var i = 0; i < 3; i++)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(_rewardsLayoutGroup);
            }
        }
        
        UpdateProgress();
    }

    public void UpdateProgress()
    {
        // The bar is hidden for one-shot achievements and shown otherwise, and its active state is
        // only changed when it differs.
        if (_progressBarRootObject.gameObject.activeSelf == _achievment.IsOneShot)
            _progressBarRootObject.gameObject.SetActive(!_achievment.IsOneShot);
        
        _progressSlider.maxValue = _achievment.TaskTarget;

        // With TaskCount zero the slider maximum is still updated, but the value, the text and the
        // cup keep their previous contents.
        if (_achievment.TaskCount > 0)
        {
            // Example: Progress 4 with TaskTarget 10 shows 4/10. With a target of zero the slider
            // is empty and the text shows only the raw progress.
            if (_achievment.TaskTarget > 0)
            {
                _progressSlider.value = _achievment.Progress;
                _progressText.text = $"{_achievment.Progress}/{_achievment.TaskTarget}";
            }
            else
            {
                _progressSlider.value = 0f;
                _progressText.text = _achievment.Progress.ToString();
            }
            
            // Incremental achievements take their cup from the task index: 0 gives WithoutCups, 1
            // Bronze, 2 Silver, 3 Gold, and any other index None, which hides the cup row.
            if (_achievment.Incremental)
            {
                Cup = (_achievment.TaskIndex == 0) 
                    ? AchievementCup.WithoutCups
                    : (_achievment.TaskIndex == 1) 
                        ? AchievementCup.Bronze
                        : (_achievment.TaskIndex == 2)
                            ? AchievementCup.Silver
                            : (_achievment.TaskIndex == 3)
                                ? AchievementCup.Gold
                                : AchievementCup.None;  
            }
        }
    }

    /// <summary>
    /// Writes a compact text of the current task's mail rewards, with a code per currency or
    /// booster type followed by the amount. For example, a coin reward of 50 appends " C:50"; types
    /// without a code append "-" before the amount.
    /// </summary>
    void FillRewardInfo(Achievements.Achievement achievment)
    {
        if (achievment.Complete)
        {
            _reward.text = "Complete";

            return;
        }
        
        var mailId = achievment.Data.Tasks[achievment.TaskIndex].MailRewardId;
        var mail = MonoSingleton<GameController>.Instance.MailSystem.GetMailById(mailId);

        _reward.text = string.Empty;

        // Failures while reading the mail, such as a missing mail, are logged together with the
        // mail id instead of thrown; any text appended before the failure stays.
        try
        {
            foreach (var reward in mail.Rewards)
            {
                if (reward is CurrencyMailReward)
                {
                    var currencyReward = (CurrencyMailReward) reward;
                    _reward.text += (currencyReward.Type == SoftCurrencyType.Coins) ? " C:" : ((currencyReward.Type == SoftCurrencyType.Hearts) ? " H:" : "-");
                    _reward.text += currencyReward.Amount;
                }
                else if (reward is BoosterMailReward)
                {
                    var boosterReward = (BoosterMailReward) reward;
                    _reward.text += (boosterReward.Type == BoosterType.Bomb_line) ? " bC:" : ((boosterReward.Type == BoosterType.Bomb_Cross) ? " bS:" : ((boosterReward.Type == BoosterType.Tornado) ? " bT:" : "-"));
                    _reward.text += boosterReward.Amount;
                }
                else if (reward is CharacterClothMailReward)
                {
                    var characterClothReward = (CharacterClothMailReward) reward;
                    _reward.text += " " + characterClothReward.CharacterName + ":" + characterClothReward.ClothPack;
                }
                else if (reward is LivesMailReward)
                {
                    var livesMailReward = (LivesMailReward) reward;
                    _reward.text += " Lv:" + livesMailReward.Lives;
                }
            }
        }

        catch (System.Exception ex)
        {
            Debug.LogError(ex);
            Debug.Log("MailId: " + mailId);
        }
    }
    
    /// <summary>
    /// Shows the bar filled to completed over count, so 3 of 4 gives a fill of 0.75 and the text
    /// 3/4. A count of zero hides the bar and a negative count leaves it unchanged.
    /// </summary>
    void UpdateProgressUI(int tasksCount, int tasksCompleted, GameObject progressBarRootObject, Image progressLine, TMP_Text progressText)
    {
        if (tasksCount == 0)
        {
            if (progressBarRootObject.gameObject.activeSelf)
                progressBarRootObject.gameObject.SetActive(false);
            
            return;
        }
        
        if (tasksCount > 0)
        {
            if (!progressBarRootObject.gameObject.activeSelf)
                progressBarRootObject.gameObject.SetActive(true);
            
            progressLine.fillAmount = (float)tasksCompleted/(float)tasksCount;
            
            if (ResourceManager.GetGeneralSettings().DebugMode)
                Debug.Log(progressLine.fillAmount);
            
            progressText.text = $"{tasksCompleted}/{tasksCount}";
        }
    }

    /// <summary>
    /// Cups are cumulative: each tier also shows all lower tiers, so Silver shows bronze and
    /// silver. None hides the whole row, WithoutCups shows the row with no cups, and other values
    /// change nothing.
    /// </summary>
    void UpdateCupsUI(AchievementCup cup, GameObject cupsRootObject, Image bronzeCup, Image silverCup, Image goldCup)
    {
        switch (cup)
        {
            case AchievementCup.None:
                cupsRootObject.SetActive(false);
                break;
            
            case AchievementCup.WithoutCups:
                cupsRootObject.SetActive(true);
                bronzeCup.gameObject.SetActive(false);
                silverCup.gameObject.SetActive(false);
                goldCup.gameObject.SetActive(false);
                break;
            
            case AchievementCup.Bronze:
                cupsRootObject.SetActive(true);
                bronzeCup.gameObject.SetActive(true);
                silverCup.gameObject.SetActive(false);
                goldCup.gameObject.SetActive(false);
                break;
            
            case AchievementCup.Silver:
                cupsRootObject.SetActive(true);
                bronzeCup.gameObject.SetActive(true);
                silverCup.gameObject.SetActive(true);
                goldCup.gameObject.SetActive(false);
                break;
            
            case AchievementCup.Gold:
                cupsRootObject.SetActive(true);
                bronzeCup.gameObject.SetActive(true);
                silverCup.gameObject.SetActive(true);
                goldCup.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Starts in the gray look with the check fading in and the cups and button hidden. After 0.3 s
    /// it switches to the colored icon; after another 0.7 s it plays the sound and tweens the
    /// button in. After a final 0.2 s it hides the check and enables the button, about 1.2 s in
    /// all.
    /// </summary>
    public IEnumerator UnlockAnimationRoutine()
    {
        _getRewardButton.interactable = false;
        _rewardGroup.gameObject.SetActive(false);
        _getRewardButton.gameObject.SetActive(false);
        _checkImage.gameObject.SetActive(true);
        _cupsRootObject.gameObject.SetActive(false);
        _imageRoot.SetActive(false);
        _imageGrayRoot.SetActive(true);

        _checkImage.DOFade(1f, 0.25f);
            
        UnlockParticles.Play();
        
        yield return new WaitForSeconds(0.3f);
        
        _imageRoot.SetActive(true);
        _imageGrayRoot.SetActive(false);

        yield return new WaitForSeconds(0.7f);

        MonoSingleton<AudioManager>.Instance.PlayUISound("ui_congrats");
        
        _getRewardButton.gameObject.SetActive(true);
        GetRewardButtonAppearanceSet.Apply(_getRewardButton.transform);

        yield return new WaitForSeconds(0.2f);

        _checkImage.gameObject.SetActive(false);
        _getRewardButton.interactable = true;
    }

    /// <summary>
    /// rewards is the claimed count from before this claim and decides which cups are animated
    /// rather than shown at once.
    /// </summary>
    public IEnumerator RewardAnimationRoutine(int rewards)
    {
        if (_inAnimation)
            yield break;
        
        _inAnimation = true;

        // The wait below lasts for the longer of the click tween and 0.4 s, which is the longer of
        // the two icon fades.
        var clickSeq = GetRewardButtonClickSet.Apply(_getRewardButton.transform);
        
        _getRewardButton.interactable = false;
        _checkImage.DOFade(0f, 0.25f);
        // Gray starts opaque and colored transparent, so the two fades cross from the gray icon to
        // the colored one.
        _imageGrayRoot.GetComponent<CanvasGroup>().alpha = 1f;
        _imageRoot.GetComponent<CanvasGroup>().alpha = 0f;
        _imageRoot.SetActive(true);
        _imageGrayRoot.GetComponent<CanvasGroup>().DOFade(0f, 0.3f);
        _imageRoot.GetComponent<CanvasGroup>().DOFade(1f, 0.4f);
        
        yield return new WaitForSeconds(Mathf.Max(0.4f, clickSeq.Duration()));
        
        _imageGrayRoot.SetActive(false);
        _getRewardButton.gameObject.SetActive(false);
        // Restores the scale and the canvas group alpha that the click tween may have changed,
        // before the button is shown again.
        _getRewardButton.transform.localScale = Vector3.one;
        GetRewardButtonClickSet.CustomTargetCanvasGroup.alpha = 1f;

        if (TestMode)
        {
            _rewardGroup.gameObject.SetActive(true);
            RewardPanelAppearanceSet.Apply(_rewardGroup.transform, new LocalTweenSet.Args { CanvasGroup = _rewardGroup });

            yield return StartCoroutine(CupsAnimationRoutine(rewards));

            _inAnimation = false;
            
            yield break;
        }
        
        // One-shot achievements skip the reward panel and the cups.
        if (!_achievment.IsOneShot)
        {
            _rewardGroup.gameObject.SetActive(true);
            RewardPanelAppearanceSet.Apply(_rewardGroup.transform, new LocalTweenSet.Args { CanvasGroup = _rewardGroup });

            yield return StartCoroutine(CupsAnimationRoutine(rewards));
        }

        if (_achievment.Complete)
        {
            yield return StartCoroutine(CompleteAnimationRoutine());
        }

        // Runs UpdateUI through the callback added in Init before clearing the flag and launching
        // the journal's flying gift from this row.
        OnRewardAnimationComplete?.Invoke();

        _inAnimation = false;

        var wnd = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
        wnd.PlayFlyingGiftAnimation(transform);
    }

    /// <summary>
    /// Cups up to the current tier are shown. Those within the already claimed count appear at
    /// once, and the rest are revealed one by one with particles and a tween. Example: a Gold cup
    /// with rewards 1 shows bronze at once, then reveals silver and gold one interval apart. The
    /// &gt;= tests rely on AchievementCup values rising from Bronze to Silver to Gold.
    /// </summary>
    IEnumerator CupsAnimationRoutine(int rewards)
    {
        if (TestMode)
            _cup = TestCup;
        
        // The whole row is hidden first and comes back only if the tier is at least Bronze.
        _cupsRootObject.SetActive(false);
        _bronzeCup.gameObject.SetActive(false);
        _silverCup.gameObject.SetActive(false);
        _goldCup.gameObject.SetActive(false);

        var cupAppearances = new List<System.Action>();
        
        if (_cup >= AchievementCup.Bronze)
        {
            if (rewards < 1)
            {
                cupAppearances.Add(() =>
                {
                    _bronzeCup.gameObject.SetActive(true);
                    _bronzeCupParticles.Play();
                    CupAppearanceSet.Apply(_bronzeCup.transform, new LocalTweenSet.Args { Image = _bronzeCup });
                });
            }
            else
            {
                _bronzeCup.gameObject.SetActive(true);
            }
            
            if (!_cupsRootObject.activeSelf)
                _cupsRootObject.SetActive(true);
        }

        if (_cup >= AchievementCup.Silver)
        {
            if (rewards < 2)
            {
                cupAppearances.Add(() =>
                {
                    _silverCup.gameObject.SetActive(true);
                    _silverCupParticles.Play();
                    CupAppearanceSet.Apply(_silverCup.transform, new LocalTweenSet.Args { Image = _silverCup });
                });
            }
            else
            {
                _silverCup.gameObject.SetActive(true);
            }

            if (!_cupsRootObject.activeSelf)
                _cupsRootObject.SetActive(true);
        }

        if (_cup >= AchievementCup.Gold)
        {
            if (rewards < 3)
            {
                cupAppearances.Add(() =>
                {
                    _goldCup.gameObject.SetActive(true);
                    _goldCupParticles.Play();
                    CupAppearanceSet.Apply(_goldCup.transform, new LocalTweenSet.Args { Image = _goldCup });
                });
            }
            else
            {
                _goldCup.gameObject.SetActive(true);
            }

            if (!_cupsRootObject.activeSelf)
                _cupsRootObject.SetActive(true);
        }

        // Each reveal is followed by a wait, including the last, so the routine ends one interval
        // after the final cup.
        foreach (var appear in cupAppearances)
        {
            appear.Invoke();
            
            yield return new WaitForSeconds(CupAppearingInterval);
        }
    }

    /// <summary>
    /// Shows the check mark, fades it in over 0.25 s and waits 0.3 s so the fade finishes.
    /// </summary>
    IEnumerator CompleteAnimationRoutine()
    {
        _checkImage.gameObject.SetActive(true);
        _checkImage.DOFade(1f, 0.25f);

        yield return new WaitForSeconds(0.3f);
    }
}
