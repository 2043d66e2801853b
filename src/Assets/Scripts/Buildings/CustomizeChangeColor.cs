/*
 * Pulses every descendant sprite renderer between startColor and a light grey endColor until
 * stopped. Play gathers the children and starts the first tween. Each tween's OnComplete starts
 * the next one, with visible choosing the direction, so the loop runs until SetDefault or
 * OnDisable kills the tween.
 */
using DG.Tweening;
using UnityEngine;

public class CustomizeChangeColor : MonoBehaviour {
	#region Public Properties [SimpleTweener]
	public Tweener tween;
	public GameObject[] childs;
	#endregion
	#region Private Properties [SimpleTweener]
	[System.NonSerialized]
	SpriteRenderer[] renderers;
	bool visible;

	public SpriteRenderer[] Renderers {
		get {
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

	#region Public Properties [SimpleTweenerColor]
	[SerializeField, Space()]
	Color color = Color.white;

	[Space()]
	Color defaultColor = Color.white;

	[Space()]
	Color startColor = Color.white;
	Color endColor = new Color32(215, 215, 215, 255);
	float duration = 0.3f;
	float delayDuration = 0.05f;
	Ease ease = Ease.Linear;
	#endregion

	public void Play() {
		childs = new GameObject[transform.childCount];
		for (int i = 0, leng = childs.Length; i < leng; i++) childs[i] = transform.GetChild (i).gameObject;
		DoAction();
	}

	public void SetDefault() {
		visible = false;
		Color = defaultColor;
		// Killing without completing stops the chain, because OnComplete is not called.
		tween.Kill(false);
	}

	void ChangeColor(Color endColor) {
		tween = DOTween.To(() => Color, x => Color = x, endColor, duration).SetEase(ease).OnComplete(OnComplete).Play();
	}

	void OnColorChange() {
		for (int i = 0, leng = Renderers.Length; i < leng; i++) {
			Renderers[i].color = color;
		}
	}

	public void DoAction() { //color
		ChangeColor(endColor);
	}

	/// <summary>
	/// From Play, the sequence is: to endColor, a held step at endColor, then alternating to
	/// startColor and back, with delayDuration set on each new tween.
	/// </summary>
	void OnComplete() {
		if (visible) {
			ChangeColor(startColor);
			tween.SetDelay(delayDuration);
			visible = false;
		}
		else {
			ChangeColor(endColor);
			tween.SetDelay(delayDuration);
			visible = true;
		}
	}

	void OnDisable() {
		tween.Kill(false);
	}
}
