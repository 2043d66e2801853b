/*
 * Plays animation clips on this object's Animator through playable graphs when a skin switch
 * matches the configured transition flags, then applies the active state after the longest clip.
 * When hiding with useSpeed set, the main clip runs in reverse. OnComplete stops the Animator's
 * graph and disables the Animator.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Experimental.Director;

public class BuildingSkinPlayableComponent : BuildingSkinComponent {
	[System.Serializable]
	public class MultipleClipData {
		public AnimationClip clipData;
		public BuildingTransitionAnimationType transitionType = BuildingTransitionAnimationType.None;

		/// <summary>
		/// Builds a fresh graph that drives the animator with clipData, and reports the clip's
		/// average duration through duration.
		/// </summary>
		public void Play(Animator animator, BuildingTransitionType type, out float duration) {
			duration = 0.0f;
			var graph = PlayableGraph.CreateGraph();
			var output = graph.CreateAnimationOutput("Animation", animator);
			var playableHandle = graph.CreateAnimationClipPlayable(clipData);
			output.sourcePlayable = playableHandle;
			graph.Play();
			duration = clipData.averageDuration;
		}

		public bool ShouldPlay(BuildingTransitionType type) {
			return HasFlag(transitionType, type);
		}
	}

	public bool onlyActivate;
	public bool forceDisable;
	public bool useSpeed;
	public AnimationClip clipData;
	public string audioContainerName;
	public string audioName;
	public List<MultipleClipData> multipleClipData;

	private bool m_Value;
	private Animator m_Animator;

	public override void ForceSetSkin(bool value) {
		m_Value = value;
		base.ForceSetSkin(value);
	}

	public override void SetSkin(bool value, BuildingTransitionType type = BuildingTransitionType.None) {
		// With onlyActivate, a hide request is ignored, unless forceDisable is also set, in which
		// case the object deactivates at once without animation.
		if (onlyActivate && forceDisable && !value) {
			m_Value = false;
			gameObject.SetActive(false);
			return;
		}
		if (onlyActivate && !value) {
			return;
		}
		m_Value = value;
		gameObject.SetActive(true);
		var lg = 0.0f;
		if (HasFlag(transitionType, type)) {
			UpdateAnimator();
			var graph = PlayableGraph.CreateGraph();
			var output = graph.CreateAnimationOutput("Animation", m_Animator);
			var playableHandle = graph.CreateAnimationClipPlayable(clipData);
			if (useSpeed) playableHandle.speed = (value ? 1 : -1);
			output.sourcePlayable = playableHandle;
			graph.Stop();
			graph.Play();
			lg = clipData.averageDuration;
			PlayAudio();
		}
		for (int i = 0; i < multipleClipData.Count; i++) {
			if (multipleClipData[i].ShouldPlay(type)) {
				UpdateAnimator();
				// Stops whatever graph currently drives the Animator before this entry starts its
				// own.
				var graph = m_Animator.playableGraph;
				if (graph.IsValid()) {
					graph.Stop();
				}
				float e;
				multipleClipData[i].Play(m_Animator, type, out e);
				lg = e > lg ? e : lg;
			}
		}
		// Completion waits for the longest clip plus 0.1 s. For example, clips of 1.2 s and 0.8 s
		// schedule OnComplete after 1.3 s. With no matching clip, OnComplete runs at once.
		if (lg > 0.0f) {
			lg += 0.1f;
			InvokeHelper.Invoke(OnComplete, lg);
		}
		else {
			OnComplete();
		}
	}

	/// <summary>
	/// Gets or adds the Animator once; later calls only re-enable it, since OnComplete disables it.
	/// </summary>
	public void UpdateAnimator() {
		if (m_Animator != null) {
			m_Animator.enabled = true;
			return;
		}
		m_Animator = gameObject.GetComponent<Animator>();
		if (m_Animator == null) m_Animator = gameObject.AddComponent<Animator>();
	}

	public override void OnComplete() {
		base.OnComplete();
		gameObject.SetActive(m_Value);
		if (m_Animator != null) {
			var graph = m_Animator.playableGraph;
			if (graph.IsValid()) {
				m_Animator.playableGraph.Stop();
			}
			m_Animator.enabled = false;
		}
	}

	private void PlayAudio() {
		// Falls back to QuestAudioContainer when no container name is set.
		AudioManager.Instance.PlayACSound(!string.IsNullOrEmpty(audioContainerName) ? audioContainerName : "QuestAudioContainer", audioName);
	}
}
