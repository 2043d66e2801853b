/*
 * Renders a booster button from the refreshed count, lock and selection state, pulsing the
 * highlight while the booster is selected and telling the HUD to select or reset boosters only
 * when the selection changes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIBoosterElement : UIShopBoosterElement
{
	public Image highlight;

	public GameObject plusIcon;

	public GameObject counterIcon;

	public Image lockIcon;

	protected TMPro.TMP_Text _counterText;

	protected Sequence _highlightSq;

	protected void Awake()
	{
		if (counterIcon != null)
		{
			_counterText = counterIcon.GetComponentInChildren<TMPro.TMP_Text>();
		}
	}

	protected override bool CanUse()
	{
		if (Match3Engine.ControlAssistant.IsInputLocked())
		{
			return false;
		}
		return base.CanUse();
	}

	public override void UpdateElement()
	{
		base.UpdateElement();
		if (MonoSingleton<GameController>.HasInstance)
		{
			boosterIcon.gameObject.SetActive(!_locked);
			lockIcon.gameObject.SetActive(_locked);
			// The plus shows only for an unlocked booster with none left; e.g. count 0 while
			// unlocked shows the plus, and count 3 shows the counter reading 3.
			plusIcon.SetActive(!_locked && _count <= 0);
			counterIcon.SetActive(_count > 0);
			_counterText.text = _count.ToString();
			if (_active)
			{
				highlight.gameObject.SetActive(true);
				highlight.color = Color.white;
				// Pulse: a 0.1 s lead-in, a fade to transparent over 0.8 s, then back to white
				// over 0.8 s, repeated endlessly until killed below.
				_highlightSq = DOTween.Sequence();
				_highlightSq.Append(highlight.DOColor(new Color(1f, 1f, 1f, 0f), 0.8f).SetEase(Ease.Linear));
				_highlightSq.Append(highlight.DOColor(Color.white, 0.8f).SetEase(Ease.Linear));
				_highlightSq.PrependInterval(0.1f);
				_highlightSq.SetLoops(-1);
			}
			else
			{
				if (_highlightSq != null)
				{
					_highlightSq.Kill();
				}
				highlight.gameObject.SetActive(false);
			}
			if (_prevActive != _active)
			{
				if (_active)
				{
					HUDController.SelectBooster(boosterType);
					HUDController.BlurSlots();
				}
				else
				{
					HUDController.ResetBoosterButtons();
					HUDController.UnblurSlots();
				}
			}
		}
	}
}
