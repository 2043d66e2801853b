/*
 * Drives a character's Animator with two kinds of playback. PlayAnimation starts a one-off state,
 * can first turn the character to face a named object, and records an end time. Until that time
 * passes, PlayMoveAnimation ignores walk and idle requests; Update then returns the character to
 * Idle. ResetAnimations ends a one-off at once.
 */
using UnityEngine;

namespace CharacterSystem
{
    // Plays a character's animator states; isSetAnimationEnd turns true when the played animation has run its time.
    public class CharacterAnimatorController : MonoBehaviour
    {
        public const string IDLE_STATE = "Idle";
        public const string WALK_STATE = "Walk";

        public Animator animator;
        public SkinnedMeshRenderer[] skinedMeshRenderers = new SkinnedMeshRenderer[0];
        public bool isSetAnimationEnd = true;
        public bool PlayWithoutAudio;

        private float _animationEndTime;

        /// <summary>
        /// An unassigned animator is searched for in children, inactive ones included; every other
        /// method tolerates a null animator.
        /// </summary>
        private void Awake()
        {
            if (animator == null)
            {
                animator = GetComponentInChildren<Animator>(true);
            }
        }

        public void PlayAnimation(string animationName, float time, int playCount, bool playInReverse, string targetObject)
        {
            if (!string.IsNullOrEmpty(targetObject))
            {
                var target = GameObject.Find(targetObject);
                if (target != null)
                {
                    var look = target.transform.position - transform.position;
                    // Flattening the height keeps the turn around the vertical axis only; a
                    // zero-length direction is skipped, since there is no facing to take.
                    look.y = 0f;
                    if (look.sqrMagnitude > 0f)
                    {
                        transform.rotation = Quaternion.LookRotation(look);
                    }
                }
            }

            isSetAnimationEnd = false;
            float duration = time;
            if (animator != null)
            {
                // Reverse play is a speed of -1; the next move animation resets it to 1.
                animator.speed = playInReverse ? -1f : 1f;
                animator.Play(animationName);
                // A time of zero or less takes the clip's length instead; Update(0) applies the
                // Play first so the state info is the new state. For example, a 1.5 s clip with
                // playCount 3 lasts 4.5 s, and with playCount 0 it lasts 1.5 s.
                if (duration <= 0f)
                {
                    animator.Update(0f);
                    duration = animator.GetCurrentAnimatorStateInfo(0).length * Mathf.Max(1, playCount);
                }
            }
            // Without an animator the given time still holds the flag, so walk and idle requests
            // stay blocked until then.
            _animationEndTime = Time.time + duration;
        }

        public void PlayBoolAnimation(string animationName, bool value)
        {
            if (animator != null)
            {
                animator.SetBool(animationName, value);
            }
        }

        public void PlayMoveAnimation(bool moving)
        {
            if (animator != null && isSetAnimationEnd)
            {
                animator.speed = 1f;
                animator.Play(moving ? WALK_STATE : IDLE_STATE);
            }
        }

        public void ResetAnimations()
        {
            isSetAnimationEnd = true;
            PlayMoveAnimation(false);
        }

        public void AnimatorActivate(bool active)
        {
            if (animator != null)
            {
                animator.enabled = active;
            }
        }

        private void Update()
        {
            if (!isSetAnimationEnd && Time.time >= _animationEndTime)
            {
                isSetAnimationEnd = true;
                PlayMoveAnimation(false);
            }
        }
    }
}
