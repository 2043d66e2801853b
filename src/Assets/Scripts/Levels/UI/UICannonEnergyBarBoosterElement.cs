/*
 * Drives a cannon booster's energy bar. Setting Value maps a 0..1 fraction to one of statesCount
 * discrete fill states and plays a Spine fill or reset animation when the state changes. When the
 * bar reaches the top state, a coroutine fires an automatic shot. The shot waits until the session
 * allows a blast, targets CustomSlotForNextShot or a random slot, counts the shot and spends
 * energy, flies a particle effect there with DOTween, then turns the slot into a cannon bomb.
 * _isGoingToShoot blocks overlapping shots and suppresses fill and reset animations while a shot
 * is pending.
 */
using System.Collections;
using Assets.Scripts.Utilities;
using DG.Tweening;
using Match3Engine;
using Spine.Unity;
using UnityEngine;

public class UICannonEnergyBarBoosterElement : UIEnergyBarBoosterElement
{
    public Transform collectPoint;
    public SkeletonAnimation skAnimation;
    public ParticleSystem filledPs;
    public ParticleSystem shotPs;
    public ParticleSystem shotFlightPs;
    public ParticleSystem shotExplosionPs;
    /// <summary>
    /// Number of discrete fill states; the current state number also selects the Spine animations
    /// "ball_N" and "idle_N".
    /// </summary>
    public int statesCount;


    /// <summary>
    /// Starts at -1 so the first UpdateBar always sees a change, even for state 0: with Value 0,
    /// ValueInt 0 differs from -1 and the reset animation plays.
    /// </summary>
    private int _currState = -1;

    /// <summary>
    /// Captured in Start and restored before each flight, because the previous shot's DOMove left
    /// the effect at its old target.
    /// </summary>
    private Vector2 _shotDefaultLocalPos;

    /// <summary>
    /// Set from the start of ShotCoroutine until the flight finishes or no target slot is found.
    /// </summary>
    private bool _isGoingToShoot;
    private float _value;

    /// <summary>
    /// Read once by the next shot and then set back to null, so a custom target applies to a single
    /// shot.
    /// </summary>
    public Slot CustomSlotForNextShot { get; set; }

    public override float Value
    {
        get
        {
            return _value;
        }
        set
        {
            // Every assignment recomputes the state, so a write can immediately trigger animations
            // or a shot.
            _value = value;
            UpdateBar();
        }
    }

    public int ValueInt
    {
        get
        {
            // Example: statesCount 4 and value 0.6 give floor(2.4) = 2; value 1 gives 4; values
            // above 1 or below 0 clamp to 4 or 0.
            return (Mathf.Clamp(Mathf.FloorToInt(_value * statesCount), 0, statesCount));
        }
    }
    protected override void Start()
    {
        base.Start();

        _shotDefaultLocalPos = shotFlightPs.transform.localPosition;
    }

    public override void Use()
    {
        base.Use();
        // Exact comparison: the use animation plays only when the bar is exactly full.
        if (_value == 1f)
        {
            PlayUseAnimation();
        }
    }

    public override Vector3 GetCollectPoint()
    {
        return collectPoint.position;
    }

    public override void UpdateElement()
    {
        base.UpdateElement();

        // Fires only on the transition into the active state, not on every refresh while active.
        if (_prevActive != _active && _active)
        {
            PlayActiveAnimation();
        }
    }

    public void UpdateBar()
    {
        int newState = ValueInt;
        if (newState != _currState)
        {
            int prevState = _currState;
            _currState = newState;

            // Top state shoots, state 0 resets, a higher state fills; a drop to a nonzero state
            // only logs in debug mode.
            if (_currState == statesCount)
            {
                TryPerformAutoShot();
            }
            else if (_currState == 0)
            {
                PlayRavageAnimation();
            }
            else if (_currState > prevState)
            {
                PlayFillAnimation();
            }
            else if (ResourceManager.GetGeneralSettings().DebugMode)
            {
                Debug.Log("Bad Value passed to EnergyBar!");
            }
        }

        // Also runs when the state did not change, so reassigning a full Value tries again after a
        // shot was skipped for zero moves; the flag stops a second coroutine.
        if (_currState == statesCount)
        {
            TryPerformAutoShot();
        }
    }

    private void TryPerformAutoShot()
    {
        // With no moves left no shot starts, and the bar stays full.
        if (SessionAssistant.MovesCount == 0)
        {
            return;
        }

        if (_isGoingToShoot)
        {
            return;
        }

        StartCoroutine(ShotCoroutine());
    }

    private IEnumerator ShotCoroutine()
    {
        if (_isGoingToShoot)
        {
            yield break;
        }

        // Set before the first yield so calls in later frames see the shot as pending.
        _isGoingToShoot = true;

        // May wait many frames until CanIBlast returns true; meanwhile fill and reset animations
        // are skipped.
        yield return new WaitUntil(MonoSingleton<SessionAssistant>.Instance.CanIBlast);

        var targetSlot = CustomSlotForNextShot ?? FieldAssistant.main.GetRandomSlotToReplaceChip(true);
        CustomSlotForNextShot = null;
        // With no slot the flag is cleared and nothing is counted or spent.
        if (targetSlot == null) 
        { 
            _isGoingToShoot = false;
            yield break;
        }
        SessionAssistant.Instance.CannonShotsCount++;
        SessionAssistant.logic.SpentBeehiveEnergy();
        PlayUseAnimation();

        shotPs.Replay();

        var targetPos = Vector3.zero;
        targetPos = targetSlot.transform.position;
        // Keeps the depth of the effect's parent so the flight stays in the particle's plane.
        targetPos.z = shotFlightPs.transform.parent.position.z;

        // The 1 s wind-up plus the 0.55 s flight, 1.55 s in total, is passed to AnimateForSeconds
        // before either starts.
        float delay = 1f;
        float shotDur = 0.55f;

        SessionAssistant.AnimateForSeconds(delay + shotDur);

        yield return new WaitForSeconds(delay);

        shotFlightPs.transform.localPosition = _shotDefaultLocalPos;
        shotFlightPs.Replay();

        var seq = DOTween.Sequence();

        seq.Append(shotFlightPs.transform.DOMove(targetPos, shotDur));

        yield return seq.WaitForCompletion();



        // Cleared once the flight completes, before the explosion and the bomb replacement.
        _isGoingToShoot = false;

        shotFlightPs.Stop();
        shotExplosionPs.transform.position = targetPos;
        shotExplosionPs.Replay();

        FieldAssistant.main.ReplaceSlotToCannonBomb(targetSlot);

        SessionAssistant.Instance.RestartHint();
    }

    private void PlayFilledAnimation()
    {
        skAnimation.state.SetAnimation(0, $"ball_{_currState}", false);
        skAnimation.state.AddAnimation(0, $"idle_{_currState}", true, 0f);
        filledPs.Play();

        AudioAssistant.Shot("CannonReady", 0.5f);
    }

    private void PlayRavageAnimation()
    {
        // Skipped while a shot is pending so the reset does not override the "shot" animation.
        if (_isGoingToShoot)
        {
            return;
        }

        filledPs.Stop();

        skAnimation.state?.SetAnimation(0, "idle_0", true);
    }

    private void PlayFillAnimation()
    {
        if (_isGoingToShoot)
        {
            return;
        }

        // Plays the one-shot "ball_N", then queues the looping "idle_N" for the same state.
        skAnimation.state.SetAnimation(0, $"ball_{_currState}", false);
        skAnimation.state.AddAnimation(0, $"idle_{_currState}", true, 0f);
        filledPs.Stop();

        AudioAssistant.Shot("CannonGet", 0.5f);
    }

    private void PlayActiveAnimation()
    {
    }

    private void PlayUseAnimation()
    {
        // The shot animation returns to the looping "idle_0"; the shot sound is delayed 0.75 s to
        // line up with it.
        skAnimation.state.SetAnimation(0, "shot", false);
        skAnimation.state.AddAnimation(0, "idle_0", true, 0f);
        filledPs.Stop();
        
        AudioAssistant.StopCyclic();
        this.After(0.75f, () => AudioAssistant.Shot("CannonShot", 0.5f));
    }
}
