/*
 * Goal counters for collect levels. The abstract CollectingTask holds a target id, collected and
 * need, raising OnUpdate whenever either count is set and OnComplete when a subclass calls for it.
 * CollectAction wraps the subclass coroutine between an increment and a decrement of
 * SessionAssistant.processing. Each subclass keeps two counts: one bumped as soon as a collect
 * starts (Complete) and Collected, bumped after the animation (CompleteProcces).
 * PanelCollectingTask flies a copy to a HUD slot, PhotopartPanelCollectingTask flies the item
 * itself, and TargetHiddenTask flies a copy to a Transform and is not main.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections;
using DG.Tweening;

public abstract class CollectingTask : IDisposable
{
    public int TargetId { get; private set; }
    /// <summary>
    /// Both setters raise OnUpdate even when the value is unchanged. In the constructor no handler
    /// is attached yet, so nothing fires there.
    /// </summary>
    public int Collected { get { return _collected; } set { _collected = value; UpdateEventInvoke(); } }
    public int Need { get { return _need; } set { _need = value; UpdateEventInvoke(); } }

    private int _collected;
    private int _need;
    private bool _disposed = false;

    public abstract bool Complete { get; }
    public abstract bool CompleteProcces { get; }
    public abstract bool Main { get; }

    public CollectingTask(int target, int need) : this(target, 0, need) { }
    public CollectingTask(int target, int collected, int need)
    {
        this.TargetId = target;
        Collected = collected;
        Need = need;
    }

    public event UnityAction<CollectingTask> OnUpdate;
    public event UnityAction<CollectingTask> OnComplete;

    public IEnumerator CollectAction(Match3Engine.CollectItemData data)
    {
        // The decrement runs only if the inner routine runs to its end.
        MonoSingleton<Match3Engine.SessionAssistant>.Instance.processing++;
        yield return DoCollectAction(data);
        MonoSingleton<Match3Engine.SessionAssistant>.Instance.processing--;
    }
    protected abstract IEnumerator DoCollectAction(Match3Engine.CollectItemData data);

    protected void UpdateEventInvoke() { if (OnUpdate != null) OnUpdate(this); }
    protected void CompleteEventInvoke() { if (OnComplete != null) OnComplete(this); }

    /// <summary>
    /// The finalizer passes false, so the events are cleared only by an explicit Dispose.
    /// </summary>
    ~CollectingTask() { Dispose(false); }
    public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }

    protected virtual void Dispose(bool disposing)
    {
        if (!this._disposed)
        {
            if (disposing)
            {
                this.OnUpdate = null;
                this.OnComplete = null;
            }

            this._disposed = true;
        }
    }
}

public class PanelCollectingTask : CollectingTask
{
    /// <summary>
    /// A static count of chips currently in flight, shared by all panel tasks.
    /// </summary>
    public static int FlyingChipsCount { get; private set; }

    private int _collectedWithoutFly;
    private bool _completeEventInvoke;

    public PanelCollectingTask(int target, int need) : base(target, need)
    {
        _collectedWithoutFly = Collected;
        _completeEventInvoke = false;
    }

    /// <summary>
    /// Example with need 3: two items have landed and a third is flying. Complete is true and
    /// CompleteProcces is false.
    /// </summary>
    public override bool Complete { get { return Need <= _collectedWithoutFly; } }
    public override bool CompleteProcces { get { return Need <= Collected; } }
    public override bool Main { get { return true; } }

    protected override IEnumerator DoCollectAction(Match3Engine.CollectItemData data)
    {
        UICollectTaskInfo collectSlot = HUDController.GetCollectPanelSlot(TargetId);
        // With no slot, the routine exits before counting, so neither count changes.
        if (collectSlot == null)
        {
            Debug.LogFormat("Panel hasn't any slot for chip {0}", TargetId);
            yield break;
        }
        Vector3 slotPos = collectSlot.GetPos();

        _collectedWithoutFly++;
        // Items whose chip collapsed into a booster do not fly; items with no chip may fly.
        bool flyAbility = data.chip == null || !data.chip.isCollapsedIntoBooster;
        if (Match3Engine.CollectLevelLogic.canFlyChip && flyAbility)
        {
            GameObject flyChip = Match3Engine.CollectLevelLogic.CreateCollectChip(data);
            // startScale overrides any scale set in CreateCollectChip.
            if (data.startScale != null) { flyChip.transform.localScale = data.startScale.Value; }

            float animDuration = 0f;
            Match3Engine.EffectBase flyEff = MonoSingleton<Match3Engine.PoolManager>.Instance.FlyGoalChip_Pool.GetObject().Spawn(null, flyChip.transform.position);
            flyEff.transform.parent = flyChip.transform;
            // The flight uses a custom tween set first, then the toy's fly set, then the default.
            // Each returns the duration used for the wait below.
            if (data.customTweenSet)
            {
                animDuration = data.customTweenSet.Apply(flyChip.transform, new TweenSet.Args { TargetPos = slotPos }).Duration(true);
            }
            else if (Match3Engine.Utils.IsToy(data.id))
            {
                Match3Engine.Toy toy = data.item.GetComponentInParent<Match3Engine.Toy>();
                animDuration = Match3Engine.AnimationAssistant.main.CollectFlyByTweenset(flyChip.transform, slotPos, toy.FlySet);
            }
            else
            {
                animDuration = Match3Engine.AnimationAssistant.main.CollectChipFlyTo(flyChip.transform, slotPos);
            }
            Match3Engine.AudioAssistant.Shot("ChipCollect", 0.5f);
            Match3Engine.AudioAssistant.ShotWithDelay("MatchFly", 0.4f);

            Match3Engine.AnimationAssistant.CollectionTweeningSettings twSet = Match3Engine.AnimationAssistant.main.CollectionTweening;
            Match3Engine.SessionAssistant.AnimateForSeconds(twSet.StartDelay);

            FlyingChipsCount++;
            // Example: duration 0.6 and offset -0.2 wait 0.4, show the finish effect and bounce,
            // then wait 0.2 more below. A positive offset delays the effect past landing.
            yield return new WaitForSeconds(Mathf.Max(0f, animDuration) + twSet.TimeOffsetForTaskEffect);
            MonoSingleton<Match3Engine.PoolManager>.Instance.FinGoalChip_Pool.GetObject().Spawn(null, slotPos);
            if (collectSlot)
            {
                BounceTaskSlot(collectSlot.transform);
            }
            if (twSet.TimeOffsetForTaskEffect < 0f)
            {
                // это для уменьшения послефразовой паузы при эффекте завершения цели.
                yield return new WaitForSeconds(Mathf.Abs(twSet.TimeOffsetForTaskEffect));
            }
            // Unparented before Despawn so the pooled effect is not destroyed along with the chip.
            flyEff.transform.SetParent(null);
            flyEff.Despawn();
            yield return null;
            GameObject.Destroy(flyChip);
            FlyingChipsCount--;
        }
        else
        {
            // Without a flight, a fixed 0.3 s pause precedes the effect and bounce.
            yield return new WaitForSeconds(0.3f);
            MonoSingleton<Match3Engine.PoolManager>.Instance.FinGoalChip_Pool.GetObject().Spawn(null, slotPos);
            if (collectSlot)
            {
                BounceTaskSlot(collectSlot.transform);
            }
        }

        yield return null;

        // The setter fires OnUpdate, so the HUD count changes only on arrival.
        Collected++;

        Match3Engine.AudioAssistant.Shot("TaskCollect", 0.5f);

        // The flag makes OnComplete and the TaskDone sound fire once, even if more items arrive
        // later.
        if (Need <= Collected && !_completeEventInvoke)
        {
            _completeEventInvoke = !_completeEventInvoke;
            Match3Engine.AudioAssistant.Shot("TaskDone", 0.5f);
            CompleteEventInvoke();
        }
    }

    /// <summary>
    /// Starts five blendable tweens on the same transform, each shaped by its own ease from the
    /// settings, so they combine instead of replacing one another.
    /// </summary>
    public static void BounceTaskSlot(Transform collectSlot)
    {
        if (collectSlot == null)
        {
            return;
        }

        Match3Engine.AnimationAssistant.CollectionTweeningSettings twSet = Match3Engine.AnimationAssistant.main.CollectionTweening;
        float duration = twSet.TargetTaskBounceDuration;
        collectSlot.DOBlendableScaleBy(Vector3.right, duration).SetEase(twSet.TargetTaskBounceScaleX);
        collectSlot.DOBlendableScaleBy(Vector3.up, duration).SetEase(twSet.TargetTaskBounceScaleY);
        collectSlot.DOBlendableRotateBy(new Vector3(0, 0, 1), duration).SetEase(twSet.TargetTaskBounceRotation);
        collectSlot.DOBlendableMoveBy(Vector3.right, duration, false).SetEase(twSet.TargetTaskBounceMoveX);
        collectSlot.DOBlendableMoveBy(Vector3.up, duration, false).SetEase(twSet.TargetTaskBounceMoveY);
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        // Disposing any panel task resets the shared counter to 0.
        FlyingChipsCount = 0;
    }
}

public class PhotopartPanelCollectingTask : CollectingTask
{
    private int _collectedWithoutFly;
    private bool _completeEventInvoke;

    public PhotopartPanelCollectingTask(int target, int need) : base(target, need)
    {
        _collectedWithoutFly = Collected;
        _completeEventInvoke = false;
    }

    public override bool Complete { get { return Need <= _collectedWithoutFly; } }
    public override bool CompleteProcces { get { return Need <= Collected; } }
    public override bool Main { get { return true; } }

    protected override IEnumerator DoCollectAction(Match3Engine.CollectItemData data)
    {
        // A missing slot counts nothing and is logged only in DebugMode.
        Vector3? slotPos = HUDController.GetCollectPanelSlotPos(TargetId);
        if (slotPos != null)
        {
            _collectedWithoutFly++;

            SpriteRenderer sr = data.item.GetComponent<SpriteRenderer>();
            // The item itself is drawn 100 sorting steps higher, flown, and destroyed, instead of
            // a copy.
            sr.sortingOrder = sr.sortingOrder + 100;
            // The start direction is down rotated by 0–359 degrees and is scaled to 0.2.
            Vector3 startDir = Match3Engine.Utils.Rotate2DVec(Vector3.down, UnityEngine.Random.Range(0, 360));
            float animDuration = Match3Engine.AnimationAssistant.main.CollectElemFlyTo(
                data.item.transform,
                slotPos.Value,
                startDir * 0.2f,
                bigGrowingSize: 1E-05f,
                zScaleChangingFactor: 1f,
                upScaleFactor: 1.2f,
                maxAdditiveScale: data.upScale,
                pingpongMode: true,
                dirChangingRate: 8f
            );
            Match3Engine.AudioAssistant.ShotWithDelay("MatchFly", 0.4f);
            yield return new WaitForSeconds(animDuration + 0.1f);

            GameObject.Destroy(data.item.gameObject);
            
            // Unlike the panel task, no TaskDone sound or slot bounce plays here.
            Collected++;
            if (Need <= Collected && !_completeEventInvoke)
            {
                _completeEventInvoke = !_completeEventInvoke;
                CompleteEventInvoke();
            }
        }
        else if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.LogFormat("Panel have not slot for chip {0}", TargetId);
        }
    }
}

/// <summary>
/// A task that is not main and flies a copy to the target Transform. The target must be set before
/// any collect.
/// </summary>
public class TargetHiddenTask: CollectingTask
{
    public Transform target;
    private int _collectedWithoutFly;
    private bool _completeEventInvoke;
    private bool _disposed = false;

    public TargetHiddenTask(int targetId, int need) : base(targetId, need)
    {
        _collectedWithoutFly = Collected;
        _completeEventInvoke = false;
    }

    public override bool Complete { get { return Need <= _collectedWithoutFly; } }
    public override bool CompleteProcces { get { return Need <= Collected; } }

    public override bool Main { get { return false; } }

    protected override IEnumerator DoCollectAction(Match3Engine.CollectItemData data)
    {
        _collectedWithoutFly++;

        GameObject flyChip = Match3Engine.CollectLevelLogic.CreateCollectChip(data);
        float animDuration = Match3Engine.AnimationAssistant.main.CollectChipFlyTo(flyChip.transform, target.position);
        Match3Engine.AudioAssistant.ShotWithDelay("MatchFly", 0.4f);

        float maxDuration = 0;
        // maxDuration ends up as animDuration, or 0 if that is negative. The chip is destroyed 0.1
        // s after the flight, and the count rises after 0.2 s.
        if (maxDuration < animDuration) maxDuration = animDuration;
        GameObject.Destroy(flyChip, animDuration + 0.1f);
        yield return new WaitForSeconds(maxDuration + 0.2f);

        Collected++;
        if (Need <= Collected && !_completeEventInvoke)
        {
            _completeEventInvoke = !_completeEventInvoke;
            CompleteEventInvoke();
        }
    }

    /// <summary>
    /// Keeps its own _disposed flag, separate from the base one. It clears target, then the base
    /// clears the events.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!this._disposed)
        {
            if (disposing)
            {
                target = null;
            }
            this._disposed = true;
        }
        base.Dispose(disposing);
    }
}
