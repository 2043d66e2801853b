/*
 * Fades all descendant sprite renderers to a target alpha after a delay, keeping the object active
 * during the fade and setting its final active state in OnComplete. The Color property is the
 * single tweened value, and each change is copied to every renderer.
 */
using DG.Tweening;
using UnityEngine;

public class BuildingSkinHideChildItem : BuildingSkinChildItem {
	public enum Visible { notVisible = 0, visible = 1 }

	#region Public Properties
	[System.NonSerialized]
	SpriteRenderer[] renderers;
	protected bool _value;

	[Tooltip("If state true - visible, else nonVisible")]
	public bool dependentWithState;
	[Tooltip("Set whether show or hide childs")]
	public Visible alpha;

	public SpriteRenderer[] Renderers {
		get {
			// Cached on first use and not serialized, so the renderers are gathered at runtime,
			// including any on this object itself.
			if (renderers == null) renderers = GetComponentsInChildren<SpriteRenderer>();
			return renderers;
		}
	}

	public Color Color {
		get {
			return color;
		}
		set {
			if (value != color) {
				color = value;
				OnColorChange();
			}
		}
	}
	#endregion
	#region Private Properties
	[SerializeField, Space()]
	Color color = Color.white;

	[Tooltip("Set the duration of animation")]
	public float duration = 1.0f;

	[Tooltip("Set the delay duration of animation")]
	public float delayDuration = 1.0f;
	public Ease ease = Ease.Linear;
	#endregion

	void Start() {
		// Replaces any childs assigned in the inspector with the current direct children.
		childs = new GameObject[transform.childCount];
		for (int i = 0, leng = childs.Length; i < leng; i++) childs[i] = transform.GetChild (i).gameObject;
	}

	void OnDestroy() {
		// Kills the tween without completing it, so OnComplete does not fire during destruction.
		if (tween != null) tween.Kill(false);
	}

	public override void SetSkin(bool value, BuildingTransitionType type = BuildingTransitionType.None) {
		_value = value;
		gameObject.SetActive(true);

		// Target alpha is 0 or 1 from the alpha field. With dependentWithState, true fades from
		// transparent white to 1 and false fades from opaque white to 0.
		int a = (int)alpha;
		if (dependentWithState) {
			a = value ? (int)Visible.visible : (int)Visible.notVisible;
			Color = value ? new Color(1, 1, 1, 0) : Color.white;
		}
		// Pushed explicitly because the Color setter skips the renderers when the value does not
		// change.
		OnColorChange();
		tween = DOTween.ToAlpha(() => Color, x => Color = x, a, duration).SetEase(ease).SetDelay(delayDuration).OnComplete(OnComplete).Play();
	}

	void OnColorChange() {
		for (int i = 0, leng = Renderers.Length; i < leng; i++) {
			if (Renderers[i] != null) Renderers[i].color = color;
		}
	}

	public override void OnComplete() {
		gameObject.SetActive(_value);
	}
}
