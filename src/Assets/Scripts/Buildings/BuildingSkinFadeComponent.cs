/*
 * Fades sprite renderers out before deactivating this object, and shows them at once at full alpha
 * when switched on. _value records the requested state and OnComplete applies it, so the object
 * ends up active exactly when _value is true.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

public class BuildingSkinFadeComponent : BuildingSkinComponent {
	public GameObject[] renderers;
	protected bool _value;
	public float duration = 0.5f;
	public Ease ease = Ease.Linear;

	public override void ForceSetSkin(bool value) {
		_value = value;
		if (value) ShowRenderers();
		// OnComplete, reached through the base call, sets the active state from the unreversed
		// value, so revert does not change the final state here.
		base.ForceSetSkin(value);
	}

	public override void SetSkin(bool value, BuildingTransitionType type = BuildingTransitionType.None) {
		_value = value;
		if (value) {
			ShowRenderers();
			OnComplete();
			return;
		}
		Color endValue = new Color(1, 1, 1, 0);
		for (int i = 0; i < renderers.Length; i++) {
			SpriteRenderer render = renderers[i].GetComponent<SpriteRenderer>();
			TweenerCore<Color, Color, ColorOptions> tween = DOTween.To(() => {
				return render.color;
			}, x => {
				render.color = x;
			}, endValue, duration).SetEase(ease);
			// Only the first tween gets the callback, and all tweens share one duration, so the
			// object deactivates once, when the fades end. With an empty renderers array no tween
			// runs and OnComplete is not reached from here.
			if (i == 0) tween.OnComplete(OnComplete);
			tween.Play();
		}
	}

	private void ShowRenderers() {
		for (int i = 0; i < renderers.Length; i++) {
			SpriteRenderer render = renderers[i].GetComponent<SpriteRenderer>();
			Color shown = render.color;
			shown.a = 1;
			render.color = shown;
		}
	}

	public override void OnComplete() {
		gameObject.SetActive(_value);
	}

	[ContextMenu("FindAllSpriteRenderers")]
	protected void FindAllSpriteRenderers() {
		
	}
}
