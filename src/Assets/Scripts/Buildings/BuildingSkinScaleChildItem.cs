/*
 * Tweens a shared scale value toward endScale after a delay and applies it to the direct children,
 * each a little larger than the one before. OnComplete then sets the final active state.
 */
using DG.Tweening;
using UnityEngine;

public class BuildingSkinScaleChildItem : BuildingSkinChildItem {
	[Tooltip("Set the end scale value")]
	public float endScale;
	[Tooltip("Set the duration of animation")]
	public float duration;
	[Tooltip("Set the delay duration of animation")]
	public float delayDuration;
	private bool _value;
	public Ease ease = Ease.Linear;
	float scale = 1.0f;

	public float Scale {
			get {
				return scale;
			}
			set {
				if (scale != value) {
					scale = value;
					OnScaleChange();
				}
			}
	}

	void Start () {
		childs = new GameObject[transform.childCount];
		for (int i = 0, leng = childs.Length; i < leng; i++) childs[i] = transform.GetChild (i).gameObject;
	}

	public override void SetSkin(bool value, BuildingTransitionType type = BuildingTransitionType.None) {
		_value = value;
		// Starts from the current Scale, so a repeated call continues from wherever the last tween
		// stopped.
		Tweener tween = DOTween.To(() => Scale, x => Scale = x, endScale, duration).SetDelay(delayDuration).OnComplete(OnComplete);
		tween.Play();
	}

	void OnScaleChange() {
		for (int i = 0, leng = childs.Length; i < leng; i++) {
			// Child i gets scale * (1 + i / count) on x and y and keeps its z. For example, 4
			// children at scale 2 get 2, 2.5, 3 and 3.5.
			childs[i].transform.localScale = new Vector3(scale * (1 + (float)i/(float)leng), scale * (1 + (float)i/(float)leng), childs[i].transform.localScale.z);
		}
	}

	public override void OnComplete() {
		gameObject.SetActive(_value);
	}
}
