/*
 * Plays a short popup for a chain length: localized text at pos with a random gradient, scaled in,
 * held, then scaled out while fading. Afterwards it destroys its own object.
 */
using DG.Tweening;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UIExplosionChainPopupTween : UIElementBaseAnimation
{
	public Vector3 pos;
	public int length;
	public float[] scales;
	public TMP_ColorGradient[] colors;
	private bool _animate;

	public override void ShowElement(UIAnimationMode mode = UIAnimationMode.Default)
	{
		_animate = true;
		TMP_Text popup = GetComponentInChildren<TMP_Text>();
		popup.text = Language.Get("BoomX" + length, "Match3");
		// The label's current colour becomes the fade-in target, so it is read before the label is
		// set to clear.
		Color color = popup.color;
		pos.z = 0;
		var i = UnityEngine.Random.Range(0, colors.Length);
		popup.colorGradientPreset = colors[i];
		popup.color = Color.clear;
		transform.position = pos;
		transform.localScale = Vector3.one * 0.5f;
		var sq = DOTween.Sequence();
		// scales needs an entry at index length, and colors must be non-empty. The whole run is
		// 0.1 + 0.5 + 0.2 = 0.8 s, which is also the destroy delay.
		sq.Append(transform.DOScale(scales[length], 0.1f));
		sq.Join(popup.DOColor(color, 0.1f));
		sq.AppendInterval(0.5f);
		sq.Append(transform.DOScale(0.9f, 0.2f));
		sq.Join(popup.DOColor(Color.clear, 0.2f));
		Destroy(gameObject, sq.Duration());
	}

	public override void HideElement(UIAnimationMode mode = UIAnimationMode.Default)
	{
		Destroy(gameObject);
	}

	public override bool IsAnimationPlaying()
	{
		// Stays true from the first ShowElement call until the object is destroyed.
		return _animate;
	}
}
