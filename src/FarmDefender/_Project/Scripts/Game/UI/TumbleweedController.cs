/*
 * Moves its object along a list of points with a DOTween sequence, fading the SpriteRenderer in on
 * the first leg and out on the last. It spins the object every frame in a direction chosen from
 * each leg's horizontal heading. OnMovementComplete fires when the sequence ends, or at once if
 * there is no leg to travel.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.galdano
{
    /// <summary>
    /// Moving given gameobject from one WayPoint to another.
    /// Event invokes when the object has completed traversal through all WayPoints.
    /// </summary>
    public class TumbleweedController : MonoBehaviour
    {
        public event Action OnMovementComplete;

        /// <summary>
        /// Leg durations, where index i is the leg ending at targets[i]. Index 0 is never set.
        /// </summary>
        private float[] _currentSpeed;
        private float _rotationSpeed;
        /// <summary>
        /// Holds -1 while moving toward larger x and 1 otherwise. It flips the sign of the
        /// per-frame spin.
        /// </summary>
        private int _rotationDirection = 1;

        public void Move(List<Vector3> targets, float moveSpeed, float rotationSpeed)
        {
            // A path needs two points to form a leg. With fewer, the object stays still and
            // completion is raised straight away.
            if (targets.Count >= 2)
            {
                _rotationSpeed = rotationSpeed;
                _currentSpeed = new float[targets.Count];
                Sequence mySequence = DOTween.Sequence();
                for (int i = 1; i < targets.Count; i++)
                {
                    // Duration is moveSpeed times distance, so moveSpeed is seconds per unit. A
                    // 4-unit leg at 0.5 takes 2 seconds.
                    _currentSpeed[i] = moveSpeed * Vector3.Distance(targets[i - 1], targets[i]);
                    // The copy gives each OnStart callback its own leg index. The loop variable i
                    // itself would be shared by every callback.
                    int j = i;
                    mySequence.Append(transform.DOMove(targets[i], _currentSpeed[i]).SetEase(Ease.Linear).OnStart(() =>
                    {
                        _rotationDirection = targets[j - 1].x < targets[j].x ? -1 : 1;
                    }));
                    // The fade joins the tween just appended. With only two points the single leg
                    // fades in and never fades out, because of the else.
                    if (i == 1)
                        mySequence.Join(transform.GetComponent<SpriteRenderer>().DOFade(1f, 0.7f));
                    else if (i == targets.Count - 1)
                        mySequence.Join(transform.GetComponent<SpriteRenderer>().DOFade(0f, 0.7f));
                }

                // The sequence is killed before the event is raised, so a handler that calls Move
                // again starts from a clean state.
                mySequence.OnComplete(() =>
                {
                    mySequence.Kill();
                    if (OnMovementComplete != null)
                    {
                        OnMovementComplete();
                    }
                });
                mySequence.Play();
            }
            else
            {
                if (OnMovementComplete != null)
                {
                    OnMovementComplete();
                }
            }
        }

        public void Update()
        {
            // The rotation is a fixed number of degrees per frame. It is zero until Move has set
            // the speed.
            transform.Rotate(0, 0, _rotationSpeed * _rotationDirection, Space.Self);
        }
        
        public void LateUpdate()
        {

        }
    }
}
