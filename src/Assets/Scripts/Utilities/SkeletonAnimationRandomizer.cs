/*
 * Plays random Spine animations on track 0 without end. Start sets one animation and queues a
 * second, and every completed entry queues another, so one entry is always waiting.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Assets.Scripts.Utilities;
using Spine;

namespace Assets.Scripts
{
	public class SkeletonAnimationRandomizer : MonoBehaviour
	{
		[SerializeField]
		private List<string> _animations;

		private SkeletonAnimation _skeleton;

		private void Awake()
		{
			// Awake fetches the component before Start subscribes to it.
			_skeleton = GetComponent<SkeletonAnimation>();
		}

		void Start ()
		{
			_skeleton.AnimationState.Complete += StateOnComplete;
			_skeleton.AnimationState.SetAnimation(0, _animations.GetRandom(), false);
			_skeleton.state.AddAnimation(0, _animations.GetRandom(), false, 0);
		}

		private void StateOnComplete(TrackEntry trackEntry)
		{
			_skeleton.state.AddAnimation(0, _animations.GetRandom(), false, 0);
		}

		private void AddRandomAnimation()
		{
			_skeleton.state.AddAnimation(0, _animations.GetRandom(), false, 0);
		}
	}
}
