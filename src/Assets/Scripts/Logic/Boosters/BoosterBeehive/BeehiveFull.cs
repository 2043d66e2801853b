/*
 * A pooled beehive that charges from nearby matches and bursts into bees. Each accepted change to
 * NearMatchesCount replays a charge tween and shows rings and bees for the new charge level. After
 * one change, further changes are ignored until the session reports a completed move,
 * ResetMatchCounting is called or the object re-enters the pool. PlayDestroy sends up to three
 * bees to random slots, and each target slot gets ProcessMatch on arrival. It also reports a
 * collect from the origin part set by Init, so Init must run before PlayDestroy.
 */
using System;
using System.Collections;
using System.Linq;
using Assets.Scripts.Utilities;
using DG.Tweening;
using Match3Engine;
using Spine.Unity;
using UnityEngine;


public class BeehiveFull : MonoBehaviour, IUnityPoolable
{
    /// <summary>
    /// Caps how many target slots SendBees picks.
    /// </summary>
    private const int BEES_MAX_COUNT = 3;

    [SerializeField] 
    private Transform _beehiveRoot;
    [SerializeField] 
    private Transform _ringsRoot;
    [SerializeField] 
    private Transform _beesRoot;

    [SerializeField, Space(15)] 
    private TweenSet _ringApparanceSet;
    [SerializeField] 
    private TweenSet _destroySet;
    [SerializeField] 
    private TweenSet _beeAppearanceSet;
    [SerializeField] 
    private TweenSet _beeFlySet;
    [SerializeField] 
    private TweenSet _beehiveChargeSet;

    [SerializeField, Space] 
    private Transform _beeAppearFrom;

    [SerializeField] 
    private TweenSet _flyToTaskTweenSet;

    [SerializeField] 
    private float _beeAppearanceDuration = 0.35f;

    [SerializeField] 
    private float _destroyDelay = 0.2f;
    
    /// <summary>
    /// Charge at which IsReadyForDestroy turns true; UpdateBees also expects at least this many bee
    /// children.
    /// </summary>
    [SerializeField] 
    private int _maxMatchesCount = 3;
    
    private int _nearMatchesCount = 0;
    /// <summary>
    /// Set after each accepted change to the count and cleared by ProcessCompletedMove,
    /// ResetMatchCounting or OnPoolEnter, which allows one change per completed move.
    /// </summary>
    private bool _matchCountingDisabled = false;

    System.Collections.Generic.List<SpriteRenderer> _rings;
    System.Collections.Generic.List<SkeletonAnimation> _bees;

    private bool _isDestroyed;

    private BeehivePart _originBeehivePart;

    public int NearMatchesCount
    {
        get
        {
            return _nearMatchesCount;
        }

        set
        {
            if (_matchCountingDisabled) { return; }
            // Clamped to 0.._maxMatchesCount+1; with a maximum of 3, setting 7 stores 4.
            _nearMatchesCount = Mathf.Clamp(value, 0, _maxMatchesCount+1);

            _beehiveChargeSet.Apply(_beehiveRoot);

            UpdateRings();
            UpdateBees();

            _matchCountingDisabled = true;
        }
    }

    public bool IsReadyForDestroy { get { return NearMatchesCount >= _maxMatchesCount; } }

    private void Awake()
    {
        SessionAssistant.OnCompletedMove += ProcessCompletedMove;

        // Ring and bee order follows the child hierarchy; this overload skips inactive children,
        // so they must be active when Awake runs.
        _rings = _ringsRoot.GetComponentsInChildren<SpriteRenderer>().ToList();
        _bees = _beesRoot.GetComponentsInChildren<SkeletonAnimation>().ToList();

        UpdateRings();
        UpdateBees();

        //object wait till end of client session
        SessionAssistant.OnNextSessionStart += () => SessionAssistant.ObjectsToDestroyOnSessionStart.Add(gameObject);
    }

    private void OnDestroy()
    {
        // Unsubscribes from the static move event so it no longer calls into a destroyed object.
        SessionAssistant.OnCompletedMove -= ProcessCompletedMove;
    }

    private void ProcessCompletedMove()
    {
        _matchCountingDisabled = false;
    }

    /// <summary>
    /// Bees already shown keep their place; a newly shown bee starts at _beeAppearFrom and tweens
    /// back to its own cached position.
    /// </summary>
    void UpdateBees()
    { 
        for (var i = 0; i < _maxMatchesCount; i++)
        { 
            if(i < _nearMatchesCount)
            {
                if (_bees[i].gameObject.activeSelf) { continue; }
                var targetPos = _bees[i].transform.position; //cache target pos

                _bees[i].transform.position = _beeAppearFrom.position;
                _beeAppearanceSet.Apply(_bees[i].transform, new TweenSet.Args { TargetPos = targetPos });
                _bees[i].gameObject.SetActive(true);
            }
            else
            {
                _bees[i].gameObject.SetActive(false);
            }
        }
    }

    void UpdateRings()
    {
        // Integer division: with 10 rings and a maximum of 3, each charge step adds 3 rings, so
        // count 3 shows rings 0 to 8 and the tenth appears only at count 4.
        var ringsPerStep = _rings.Count / _maxMatchesCount;
        for (var i = 0; i < _rings.Count; i++)
        {
            if (i < _nearMatchesCount * ringsPerStep)
            { 
                if (_rings[i].gameObject.activeSelf) { continue; }
                _rings[i].gameObject.SetActive(true); 
                _ringApparanceSet.Apply(_rings[i].transform, new TweenSet.Args {SpriteRenderer = _rings[i]});
            }
            else
            { 
                _rings[i].gameObject.SetActive(false);
            }
        }
    }

    public void OnPoolEnter()
    {
        _isDestroyed = false;

        _matchCountingDisabled = false;
        
        // Going through the setter hides all rings and bees and replays the charge tween, and it
        // leaves counting disabled again until the next completed move.
        NearMatchesCount = 0;

        _originBeehivePart = null;
    }

    public void OnPoolExit()
    {
        
    }

    GameObject IUnityPoolable.gameObject
    {
        get { return gameObject; }
    }

    public Action DespawnAction { get; set; }
    public void Despawn()
    {
        gameObject.SetActive(false);
    }

    public void ResetMatchCounting()
    {
        _matchCountingDisabled = false;
    }

    public void Init(BeehivePart originPart)
    {
        _originBeehivePart = originPart;
    }

    public void PlayDestroy(Chip triggerChip)
    {
        // Only the first call per pool cycle runs; _isDestroyed is cleared in OnPoolEnter.
        if (_isDestroyed) { return; }

        _isDestroyed = true;

        StartCoroutine(DestroyRoutine(triggerChip));

        AudioAssistant.Shot("AcornCrush");
    }


    IEnumerator DestroyRoutine(Chip triggerChip)
    {
        // The animate counter stays raised from here until the destroy tween completes.
        MonoSingleton<SessionAssistant>.Instance.animate++;

        yield return new WaitForSeconds(_destroyDelay);
        SendBees(triggerChip);

        var destroySeq = _destroySet.Apply(transform);

        // The collect starts at 60% of the destroy tween, for example 0.6 s into a 1 s tween, and
        // flies from the origin part's position.
        this.After(destroySeq.Duration()* 0.6f, () =>
        {

            SessionAssistant.logic.Collect(new CollectItemData
            {
                id = 22,
                item = _originBeehivePart.transform,
                bornPos = _originBeehivePart.transform.position,
                customTweenSet = _flyToTaskTweenSet,
                copyItemLocalScale = false,
                startScale = Vector3.zero
            });
        });

        destroySeq.OnComplete(() =>
        {
            Despawn(); 
            MonoSingleton<SessionAssistant>.Instance.animate--; 
        });
    }

    System.Collections.Generic.List<Slot> GetAutoTargetSlots()
    {
        var group = FieldAssistant.main.GetMostCountSimpleChipsGroup();
        // Null when the field has no such group, which makes SendBees send no bees.
        if(group == null || !group.Any()) { return null; }

        return group.Select(chip => chip.GetChip().parentSlot.slot).ToList();
    }

    private void SendBees(Chip triggerChip)
    {
        System.Collections.Generic.List<Slot> targetSlots = null;
        if (triggerChip != null)
        { 
            targetSlots = FieldAssistant.main.GetOneColorChipSlots(triggerChip.id);
        }
       
        // Falls back to the largest simple-chip group when there is no trigger chip or no slot
        // with its id.
        if ((targetSlots != null && targetSlots.Count == 0) ||
            targetSlots == null)
        { 
            targetSlots = GetAutoTargetSlots();
        }

        if (targetSlots == null) { return; }

        var chosenTargetSlots = new System.Collections.Generic.List<Slot>();

        // Picks up to three distinct slots at random; removing each pick prevents repeats, and a
        // shorter list yields fewer picks.
        for (var i = 0; i < BEES_MAX_COUNT; i++)
        {
            if (targetSlots.Count == 0) { break; }
            var chosenTargetSlot = targetSlots.GetRandom();
            chosenTargetSlots.Add(chosenTargetSlot);
            targetSlots.Remove(chosenTargetSlot);
        }

        // Bees past the picked count are hidden; the rest are unparented, so the hive's own
        // destroy tween does not move them in flight.
        for(int i = 0; i < _bees.Count; i++)
        {
            var bee = _bees[i];
            bee.gameObject.SetActive(true);
            bee.AnimationState.SetAnimation(0, "justWings", true);

            if(i >= chosenTargetSlots.Count)
            {
                bee.gameObject.SetActive(false);
                continue;
            }

            var targetSlot = chosenTargetSlots[i];

            bee.transform.SetParent(null);
            var seq = _beeFlySet.Apply(bee.transform, new TweenSet.Args { TargetPos = targetSlot.transform.position });
            SessionAssistant.AnimateForSeconds(seq.Duration());
            // On arrival the bee hides and returns under the hive, and the target slot processes a
            // match.
            seq.OnComplete(() =>
            {
                bee.gameObject.SetActive(false);
                bee.transform.SetParent(transform);
                targetSlot.ProcessMatch(true);
            });
        }
    }
}
