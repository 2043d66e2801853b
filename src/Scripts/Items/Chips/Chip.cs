/*
 * Models one match-3 piece: the flags other engine code reads, hooks for destruction and hiding,
 * and its own fall toward its slot. While enabled, it is listed in FieldAssistant.main.allChips.
 * Each frame, Update moves it toward parentSlot at an accelerating speed, and the chip adds itself
 * to the session's gravity counter while it moves. Hits arrive through ProcessExplodeIn,
 * ProcessMatchIn and ProcessMatchNear, which give the shell the first chance to absorb them before
 * reaching DestroyChip. DestroyChip runs DestroyChipAction at most once until ResetState clears
 * the flag again.
 */
using System;
using UnityEngine;

namespace Match3Engine
{
    public class Chip : MonoBehaviour
    {
        public enum PowerupType
        {
            None,
            Bomb,
            Rainbow
        }

        public enum BonusType
        {
            None,
            Bonus
        }

        public int id;
        public int matchColorId;
        public string chipType = "";
        public GameObject artRoot;
        public Transform shellRoot;
        public Animation animController;
        public BombHintElement bombHint;
        /// <summary>
        /// A fall starts at fallSpeed and grows by fallAcceleration per second, capped at
        /// maxFallSpeed, all in world units per second.
        /// </summary>
        public float fallSpeed = 2f;
        public float fallAcceleration = 20f;
        public float maxFallSpeed = 12f;

        [HideInInspector] public PowerupType powerup;
        [HideInInspector] public BonusType bonus;
        [HideInInspector] public bool powerupCombo;
        [HideInInspector] public bool lockDestroy;
        [HideInInspector] public bool lockMatch;
        [HideInInspector] public bool lockSwap;
        [HideInInspector] public bool lockReplace;
        [HideInInspector] public bool lockGravity;
        [HideInInspector] public bool friable;
        [HideInInspector] public bool discountedInBoostHints;
        [HideInInspector] public bool discountedInBoostWays;
        /// <summary>
        /// Set when DestroyChip runs the action; it blocks further destruction until ResetState.
        /// </summary>
        [HideInInspector] public bool destroing;
        [HideInInspector] public bool move;
        [HideInInspector] public bool swappingAnim;
        [HideInInspector] public bool collapseToPowerup = true;
        [HideInInspector] public bool isCollapsedIntoBooster;
        /// <summary>
        /// Taken from the session each time the chip starts moving, or counted up locally when
        /// there is no session.
        /// </summary>
        [HideInInspector] public int movementID;

        [NonSerialized] public SlotForChip parentSlot;
        [NonSerialized] public Shell shell;
        [NonSerialized] public Chip LastNearMatchChip;

        public Action DestroyChipAction;
        public Action HideChipAction;
        public Func<bool> DestroyPredicate;
        public Func<Chip, bool> MatchNearPredicate;

        /// <summary>
        /// Current fall speed, carried across frames while the chip keeps moving.
        /// </summary>
        private float _speed;
        /// <summary>
        /// Session event count at which flashing started, or -1 when the chip is not flashing.
        /// </summary>
        private int _flashingEvent = -1;

        public bool IsDestroing
        {
            get { return destroing; }
        }

        /// <summary>
        /// Mirrors the ChipBehaviour on the same object, and is false when there is none.
        /// </summary>
        public bool matching
        {
            get
            {
                var behaviour = ChipBehaviour;
                return behaviour != null && behaviour.matching;
            }
        }

        public ChipBehaviour ChipBehaviour
        {
            // Looked up with GetComponent on every access.
            get { return GetComponent<ChipBehaviour>(); }
        }

        private void Awake()
        {
            if (animController == null)
            {
                animController = GetComponentInChildren<Animation>();
            }
            if (bombHint == null)
            {
                bombHint = GetComponentInChildren<BombHintElement>();
            }
        }

        private void OnEnable()
        {
            // The Contains check keeps repeated enables from listing the chip twice.
            if (FieldAssistant.main != null && !FieldAssistant.main.allChips.Contains(this))
            {
                FieldAssistant.main.allChips.Add(this);
            }
        }

        private void OnDisable()
        {
            // Stopping movement first keeps the session's gravity count from staying raised for a
            // disabled chip.
            SetMove(false);
            if (FieldAssistant.main != null)
            {
                FieldAssistant.main.allChips.Remove(this);
            }
        }

        private void Update()
        {
            // Flashing ends once the session's event count moves past the value it started with.
            if (_flashingEvent >= 0 && _flashingEvent != SessionAssistant.EventCount)
            {
                StopFlashing();
            }

            // Without a slot, during a swap animation, or while the slot waits for a chip, the
            // chip stops and counts as not moving.
            if (parentSlot == null || swappingAnim || (parentSlot.slot != null && parentSlot.slot.waitChip > 0))
            {
                SetMove(false);
                return;
            }

            var target = parentSlot.transform.position;
            if (transform.position == target)
            {
                SetMove(false);
                return;
            }

            // A resting chip starts to fall only when the session allows gravity, but a chip
            // already moving keeps going.
            if (!move && MonoSingleton<SessionAssistant>.Instance != null && !MonoSingleton<SessionAssistant>.Instance.CanIGravity())
            {
                return;
            }

            if (!move)
            {
                // Speed restarts at fallSpeed at the start of each new fall.
                _speed = fallSpeed;
            }
            SetMove(true);
            // With the defaults 2, 20 and 12 at 60 fps, the first frame gives speed 2 + 20/60 ≈
            // 2.33 and moves about 0.039 units. Speed reaches the cap of 12 after 0.5 s.
            _speed = Mathf.Min(maxFallSpeed, _speed + fallAcceleration * Time.deltaTime);
            // MoveTowards does not overshoot the target, so the equality check below ends the fall
            // exactly on arrival.
            transform.position = Vector3.MoveTowards(transform.position, target, _speed * Time.deltaTime);
            if (transform.position == target)
            {
                SetMove(false);
            }
        }

        private void SetMove(bool value)
        {
            // Only real changes count, so gravity rises by one when a fall starts and drops by one
            // when it stops.
            if (move == value)
            {
                return;
            }
            move = value;
            var session = MonoSingleton<SessionAssistant>.Instance;
            if (session != null)
            {
                // gravity counts chips in motion, and is clamped at zero so an extra decrement
                // cannot drive it negative.
                session.gravity = Mathf.Max(0, session.gravity + (value ? 1 : -1));
            }
            if (value)
            {
                movementID = session != null ? session.GetMovementID() : movementID + 1;
            }
        }

        public void DestroyChip()
        {
            // A chip already being destroyed ignores further calls.
            if (destroing)
            {
                return;
            }
            // A predicate returning false vetoes the destruction and leaves the chip untouched.
            if (DestroyPredicate != null && !DestroyPredicate())
            {
                return;
            }
            // Without an action nothing happens and destroing stays false, so a later call can
            // still destroy the chip.
            if (DestroyChipAction == null)
            {
                return;
            }
            // The flag is set before the action runs, so a call made from inside the action
            // returns at once.
            destroing = true;
            DestroyChipAction();
        }

        public void ProcessExplodeIn()
        {
            if (destroing)
            {
                return;
            }
            // A shell that returns true absorbs the explosion and the chip stays.
            if (shell != null && shell.ProcessExplodeIn())
            {
                return;
            }
            // Chips with lockDestroy ignore explosions.
            if (!lockDestroy)
            {
                DestroyChip();
            }
        }

        /// <summary>
        /// Returns true when the match was absorbed by the shell or by lockDestroy, and false after
        /// passing on to DestroyChip.
        /// </summary>
        public bool ProcessMatchIn()
        {
            if (shell != null && shell.ProcessMatchIn())
            {
                return true;
            }
            if (lockDestroy)
            {
                return true;
            }
            DestroyChip();
            return false;
        }

        public bool ProcessMatchNear(Chip near)
        {
            // Recorded before any check, so it is set even when the shell absorbs the effect.
            LastNearMatchChip = near;
            if (shell != null && shell.ProcessMatchNear(near))
            {
                return true;
            }
            // Only friable chips that are not already being destroyed react to a neighbouring
            // match; false means no reaction.
            if (!friable || destroing)
            {
                return false;
            }
            // A rejecting predicate still returns true, which counts the near match as handled
            // without destroying the chip.
            if (MatchNearPredicate != null && !MatchNearPredicate(near))
            {
                return true;
            }
            DestroyChip();
            return true;
        }

        public void ParentRemove()
        {
            if (parentSlot != null)
            {
                // parentSlot is cleared before SetChip(null), and the slot is emptied only if it
                // still holds this chip, so a slot that already took another chip keeps it.
                var slot = parentSlot;
                parentSlot = null;
                if (slot.chip == this)
                {
                    slot.SetChip(null);
                }
            }
        }

        public void HideChip()
        {
            ParentRemove();
            if (HideChipAction != null)
            {
                HideChipAction();
            }
            // Chips with a ChipBehaviour go back through its Despawn, while others are destroyed.
            var behaviour = ChipBehaviour;
            if (behaviour != null)
            {
                behaviour.Despawn();
            }
            else
            {
                Destroy(gameObject);
            }
        }

        public void SetShell(Shell newShell)
        {
            // The old shell's GameObject is destroyed first. newShell must not be null, since
            // SetChip is called on it.
            RemoveShell();
            shell = newShell;
            newShell.SetChip(this);
        }

        public void RemoveShell()
        {
            if (shell != null)
            {
                Destroy(shell.gameObject);
                shell = null;
            }
        }

        /// <summary>
        /// Restores unit scale on the chip, and an identity local pose on its art root.
        /// </summary>
        public void ResetChipTransform()
        {
            transform.localScale = Vector3.one;
            if (artRoot != null)
            {
                artRoot.transform.localPosition = Vector3.zero;
                artRoot.transform.localRotation = Quaternion.identity;
                artRoot.transform.localScale = Vector3.one;
            }
        }

        /// <summary>
        /// Clears the flags a reused chip must not carry over; powerup, bonus, friable and move are
        /// left as they are.
        /// </summary>
        public void ResetState()
        {
            destroing = false;
            lockDestroy = false;
            lockMatch = false;
            lockSwap = false;
            lockReplace = false;
            lockGravity = false;
            powerupCombo = false;
            swappingAnim = false;
            collapseToPowerup = true;
            isCollapsedIntoBooster = false;
            LastNearMatchChip = null;
            StopFlashing();
        }

        public void Flashing(int eventCount)
        {
            // Stores the session event count so Update can stop the flashing once that count
            // changes.
            _flashingEvent = eventCount;
            if (animController != null)
            {
                animController.Play("FlashingAnim");
            }
        }

        public void StopFlashing()
        {
            // Stops the Animation only while FlashingAnim is playing, so other clips are left
            // alone.
            if (_flashingEvent < 0)
            {
                return;
            }
            _flashingEvent = -1;
            if (animController != null && animController.IsPlaying("FlashingAnim"))
            {
                animController.Stop();
            }
        }
    }
}
