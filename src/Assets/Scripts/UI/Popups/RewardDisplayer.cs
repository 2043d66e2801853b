/*
 * Plays reward fly-in animations. Icons, coin particles and "+N" texts are spawned from pools,
 * tweened to targets on the game UI, and returned to their pools when their sequences end. Reward
 * lists are queued and played one list at a time: QueueRewardsList starts the queue, and
 * SendRewards sends each reward kind to its own Send method, then schedules the next list after
 * _queueInterval. Every fly tween also makes its target jump partway through, and coins also pop a
 * count text at their midpoint. In test mode the window keeps sending random boosters toward a
 * test target.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Utilities;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Displays rewards
/// </summary>
public class RewardDisplayer : UIBaseWindow
{
    [SerializeField]
    private Image _imageTemplate;

    [SerializeField]
    private ParticleSystem _coinsTemplate;

    [SerializeField]
    private TMP_Text _textTemplate;

    [SerializeField]
    private TweenSet _imagesFlySet;

    [SerializeField]
    private TweenSet _coinsFlySet;

    /// <summary>
    /// Fraction of a fly tween's full duration at which the target starts its jump. With 0.7 and a
    /// 1 s tween, the jump begins at 0.7 s.
    /// </summary>
    [SerializeField, Range(0f, 1f)]
    private float _targetJumpTimePos = 0.7f;

    [SerializeField]
    private TweenSet _targetJumpSet;

    /// <summary>
    /// Extra curve offset added per booster index in SendMultipleBoosters, so boosters in one batch
    /// fly on slightly different paths.
    /// </summary>
    [SerializeField]
    private float _imagesFlyCurveOffset = 0.1f;

    /// <summary>
    /// Delay between consecutive booster launches in one batch.
    /// </summary>
    [SerializeField]
    private float _imagesFlyInterval = 0.2f;

    [SerializeField]
    private TweenSet _coinsTextAppearSet;

    /// <summary>
    /// Pause after one queued reward list is sent before the next list is taken from the queue.
    /// </summary>
    [SerializeField]
    private float _queueInterval = 0.4f;

    #region Testing
    [Header("Testing")]
    [SerializeField]
    private bool _testMode;

    [SerializeField]
    private Transform _testTarget;
    #endregion

    private MonoPool<Image> _imagesPool;
    private MonoPool<TMP_Text> _textsPool;
    private MonoPool<ParticleSystem> _coinsPool;
    /// <summary>
    /// Pending reward lists. The head is removed as soon as it starts playing, so the queue holds
    /// only lists still waiting.
    /// </summary>
    private Queue<List<MailRewardBase>> _rewardsQueue = new Queue<List<MailRewardBase>>();

    protected override void CreateWindow()
    {
        PreventWindowEscape();
        base.CreateWindow();
        // Pools are built from the serialized templates here, before any Send method can spawn
        // from them.
        _imagesPool = new MonoPool<Image>(_imageTemplate);
        _coinsPool = new MonoPool<ParticleSystem>(_coinsTemplate);
        _textsPool = new MonoPool<TMP_Text>(_textTemplate);

        if (_testMode && _testTarget != null)
        {
            StartCoroutine(TestRoutine());
        }

        // Moving the window to the last sibling makes Unity UI draw it above the other children of
        // its parent, so flying rewards render on top.
        transform.SetAsLastSibling();
    }

    /// <summary>
    /// Converts game rewards to mail rewards and queues them. Types other than coins, boosters and
    /// unlimited lives are dropped without notice.
    /// </summary>
    public void QueueRewardsList(List<BaseReward> rewards)
    {
        var convertedRewards = new List<MailRewardBase>();
        foreach (var r in rewards)
        {            
            if (r is CoinsReward)
            {
                var converted = new CoinsMailReward();
                converted.FromBaseReward(r as CoinsReward);
                convertedRewards.Add(converted);
                continue;
            }
            if (r is BoosterReward)
            {
                var converted = new BoosterMailReward();
                converted.FromBaseReward(r as BoosterReward);
                convertedRewards.Add(converted);
                continue;
            }
            if (r is UnlimitedLivesReward)
            {
                var converted = new InfinityLivesMailReward();
                converted.FromBaseReward(r as UnlimitedLivesReward);
                convertedRewards.Add(converted);
                continue;
            }
        }
        // The argument is a List<MailRewardBase>, so this call goes to the other overload rather
        // than recursing.
        QueueRewardsList(convertedRewards);
    }

    public void QueueRewardsList(List<MailRewardBase> rewards)
    {
        _rewardsQueue.Enqueue(rewards);
        // A count of 1 means the queue was empty before this list, so nothing is draining it yet.
        // The first step runs after the current update, and later lists are reached through the
        // chain in SendRewards.
        if (_rewardsQueue.Count == 1)
        {
            this.AfterUpdate(ContinueRewardsQueue);
        }
    }

    /// <summary>
    /// Sends each reward to its spot on the "GameUI" window: coins and other currencies go to their
    /// currency fly targets, all boosters go to the play button as one staggered batch, and each
    /// unlimited-lives reward sends one icon to the hearts infinity sign.
    /// </summary>
    public void SendRewards(List<MailRewardBase> rewards)
    {
        var gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");

        var coinsRewards = rewards.Where(r => r is CoinsMailReward).Cast<CoinsMailReward>();
        foreach (var curr in coinsRewards)
        {
            SendCurrency(SoftCurrencyType.Coins, gameWindow.GetCurrencyFlyTarget(SoftCurrencyType.Coins), curr.Coins);
        }
        var currencyRewards = rewards.Where(r => r is CurrencyMailReward).Cast<CurrencyMailReward>();
        foreach (var curr in currencyRewards)
        {
            SendCurrency(curr.Type, gameWindow.GetCurrencyFlyTarget(curr.Type), curr.Amount);
        }
        var boosters = rewards.Where(r => r is BoosterMailReward).Cast<BoosterMailReward>().ToList();
        if (boosters.Count > 0)
        {
            SendMultipleBoosters(boosters.Select(reward => reward.Type).ToList(), gameWindow.playButtonTransform);
        }

        var infinityLives = rewards.Where(r => r is InfinityLivesMailReward).Cast<InfinityLivesMailReward>().ToList();
        foreach (var r in infinityLives)
        {
            SendInfinityLives(gameWindow.heartsInfinitySign.transform);
        }
        // The queue continues after a fixed pause rather than waiting for the animations, so the
        // next list can start while these tweens still run.
        this.After(_queueInterval, ContinueRewardsQueue);
    }

    public void SendMultipleBoosters(List<BoosterType> boosters, Transform target)
    {
        for (int i = 0; i < boosters.Count; i++)
        {
            // Copying the loop index gives each delayed lambda its own value. Capturing i directly
            // would make every callback see the final count.
            int closureInd = i;
            // With 3 boosters and the default settings, launches happen at 0, 0.2 and 0.4 s, with
            // curve offsets 0, 0.1 and 0.2.
            this.After(_imagesFlyInterval * i, () =>
            {
                SendBooster(boosters[closureInd], target, _imagesFlyCurveOffset * closureInd);
            });
        }
    }

    public void SendBooster(BoosterType booster, Transform target, float flyCurveOffset = 0f)
    {
        var img = _imagesPool.Spawn();
        img.sprite = GameIconsSettings.Asset.BoosterIcons[booster];
        var sequence = _imagesFlySet.Apply(img.transform, new TweenSet.Args() { TargetPos = target.position, Graphic = img, InnerKeysOffsetForMove = flyCurveOffset });
        JumpTargetAfterTween(target, sequence);
        sequence.OnComplete(() =>
        {
            _imagesPool.Release(img);
        });
    }

    public void SendCurrency(SoftCurrencyType type, Transform target, int amount)
    {
        // A zero or negative amount shows nothing.
        if (amount <= 0)
            return;

        // Only Coins and Stars have an animation; any other currency type is ignored.
        switch (type)
        {
            case SoftCurrencyType.Coins:
                SendCoins(target, amount);
                break;
            case SoftCurrencyType.Stars:
                SendHorseshoes(target, amount);
                break;
        }
    }

    private void ContinueRewardsQueue()
    {
        // This runs with an empty queue after the last list has played, which ends the chain.
        if (!_rewardsQueue.Any())
            return;

        var list = _rewardsQueue.Dequeue();
        if (list != null) { SendRewards(list); }
    }

    private void SendCoins(Transform target, int amount)
    {
        var coin = _coinsPool.Spawn();

        var sequence = _coinsFlySet.Apply(coin.transform, new TweenSet.Args() { TargetPos = target.position });
        JumpTargetAfterTween(target, sequence);

        // Duration(true) includes loops. At half of that time the count text appears from wherever
        // the coin is at that moment.
        this.After(sequence.Duration(true) * 0.5f, () =>
        {
            AppearCountText(coin.transform, target, amount);
        });

        sequence.OnComplete(() =>
        {
            // The coin shrinks to zero over 0.3 s and is released only after the same delay, so it
            // is not reused while still shrinking.
            var duration = 0.3f;
            coin.transform.DOScale(Vector3.zero, duration);
            this.After(duration, () =>
            {
                _coinsPool.Release(coin);
            });
        });
    }

    private void SendInfinityLives(Transform target)
    {
        var img = _imagesPool.Spawn();
        img.sprite = GameIconsSettings.Asset.UlimitedLifes;

        var sequence = _imagesFlySet.Apply(img.transform, new TweenSet.Args() { TargetPos = target.position, Graphic = img });
        JumpTargetAfterTween(target, sequence);
        sequence.OnComplete(() =>
        {
            _imagesPool.Release(img);
        });
    }

    private void SendHorseshoes(Transform target, int amount)
    {
        var img = _imagesPool.Spawn();
        img.sprite = GameIconsSettings.Asset.CurrencyIcons[SoftCurrencyType.Stars];

        var sequence = _imagesFlySet.Apply(img.transform, new TweenSet.Args() { TargetPos = target.position, Graphic = img });
        JumpTargetAfterTween(target, sequence);
        sequence.OnComplete(() =>
        {
            _imagesPool.Release(img);
        });
    }

    private void AppearCountText(Transform coin, Transform target, int count)
    {
        var text = _textsPool.Spawn();
        text.text = $"+{count}";
        // The text starts where the coin is now, roughly midway along its path, and its own tween
        // receives the target position.
        text.transform.position = coin.position;

        var sequence = _coinsTextAppearSet.Apply(text.transform, new TweenSet.Args() { Graphic = text, TargetPos = target.position });
        sequence.OnComplete(() =>
        {
            _textsPool.Release(text);
        });
    }

    private void JumpTargetAfterTween(Transform target, Tween tween)
    {
        // Example: a 1.2 s sequence with _targetJumpTimePos 0.7 makes the target jump at 0.84 s.
        this.After(tween.Duration(true) * _targetJumpTimePos, () =>
        {
            _targetJumpSet.Apply(target, null);
        });
    }

    #region Testing
    /// <summary>
    /// Repeats until the object is deactivated or destroyed, starting a new batch after the fly set
    /// duration plus 0.5 s.
    /// </summary>
    private IEnumerator TestRoutine()
    {
        while (true)
        {
            SendMultipleBoosters(GetTestBoosters(), _testTarget);
            yield return new WaitForSeconds(_imagesFlySet.Duration + 0.5f);
        }
    }

    private static List<BoosterType> GetTestBoosters()
    {
        List<BoosterType> inventory = new List<BoosterType>() {
            BoosterType.Bomb_line,
            BoosterType.Bomb_Cross,
            BoosterType.Tornado
        };

        // Random.Range with ints excludes the upper bound, so 1 to 3 boosters are picked.
        int amount = UnityEngine.Random.Range(1, 4);
        var result = new List<BoosterType>();
        for (int i = 0; i < amount; i++)
        {
            var newBooster = inventory.GetRandom();
            // Removing each pick prevents duplicates. Since at most 3 are drawn from 3, the list
            // never runs empty.
            inventory.Remove(newBooster);
            result.Add(newBooster);
        }
        return result;
    }
    #endregion
}
