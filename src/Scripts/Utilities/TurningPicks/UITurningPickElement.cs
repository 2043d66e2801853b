/*
 * Card in a turning-pick row that switches between a folded width and an unfolded width. Unfolding
 * also shows its accept and decline buttons. Sizes are measured once in Awake. Animated changes
 * read their timings and curves from the parent UITurningPickGroup, which is found in Start.
 * Instant changes do not use the group, so they work before Start has run.
 */
using System.Collections;
using Assets.Scripts.Utilities;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UITurningPickElement : MonoBehaviour
{
	public Image panelBackground;

	public Image mainSprite;

	public Image glow;

	public Button button;

	public Button acceptButton;

	public Button declineButton;

	private float _foldedWidth;

	private float _unfoldedWidth;

	public RectTransform RectTransform { get; private set; }

	public UITurningPickGroup Group { get; private set; }

	public float UnfoldedWidth => _unfoldedWidth;

	public float FoldedWidth => _foldedWidth;

	protected virtual void Awake()
	{
		RectTransform = GetComponent<RectTransform>();
		// The authored width is the unfolded width. The folded width equals the height, so a
		// folded card is as wide as it is tall.
		_unfoldedWidth = RectTransform.rect.width;
		_foldedWidth = RectTransform.rect.height;
	}

	protected virtual void Start()
	{
		Group = GetComponentInParent<UITurningPickGroup>();
	}

	public void SetFoldState(bool folded, bool instantly = false)
	{
		if (instantly)
		{
			RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, folded ? _foldedWidth : _unfoldedWidth);
			acceptButton.gameObject.SetActive(!folded);
			declineButton.gameObject.SetActive(!folded);
			glow.color = (folded ? Color.white.SetAlpha(0f) : Color.white);
		}
		else
		{
			StartCoroutine(folded ? FoldRoutine() : UnfoldRoutine());
		}
		// Each fold change moves the card last among its siblings, so it draws above the others.
		RectTransform.SetAsLastSibling();
	}

	public void SetButtonsInteractability(bool interactable)
	{
		button.interactable = interactable;
		acceptButton.interactable = interactable;
		declineButton.interactable = interactable;
	}

	private IEnumerator FoldRoutine()
	{
		// Only the horizontal size changes; the height is kept.
		RectTransform.DOSizeDelta(new Vector2(_foldedWidth, RectTransform.rect.height), Group.TransitionDuration).SetEase(Group.PickPanelHide);
		acceptButton.transform.DOScale(Vector3.zero, 0.3f).SetEase(Group.AcceptButtonHide);
		declineButton.transform.DOScale(Vector3.zero, 0.3f).SetEase(Group.DeclineButtonHide);
		// This scales by the difference from one, which returns the card to unit scale. For
		// example, a picked card at 1.05 is scaled back by 0.05.
		base.transform.DOBlendableScaleBy(Vector3.one - base.transform.localScale, Group.TransitionDuration);
		// An extra horizontal scale follows the PickPanelHideExtraScale curve. The default curve
		// ends at 0, so this adds no lasting change.
		base.transform.DOBlendableScaleBy(Vector3.right, Group.TransitionDuration).SetEase(Group.PickPanelHideExtraScale);
		yield break;
	}

	private IEnumerator UnfoldRoutine()
	{
		// The buttons start at zero scale before they are activated, so they never appear at full
		// size before their pop-in.
		acceptButton.transform.localScale = Vector3.zero;
		declineButton.transform.localScale = Vector3.zero;
		acceptButton.gameObject.SetActive(true);
		declineButton.gameObject.SetActive(true);
		RectTransform.DOSizeDelta(new Vector2(_unfoldedWidth, RectTransform.rect.height), Group.TransitionDuration).SetEase(Group.PickPanelShow);
		// The buttons pop in halfway through the width animation.
		yield return new WaitForSeconds(Group.TransitionDuration / 2f);
		acceptButton.transform.DOScale(Vector3.one, 0.3f).SetEase(Group.AcceptButtonShow);
		declineButton.transform.DOScale(Vector3.one, 0.3f).SetEase(Group.DeclineButtonShow);
		// The card's own button stays off, so the picked card cannot be picked again. Only accept
		// and decline accept input.
		button.interactable = false;
		acceptButton.interactable = true;
		declineButton.interactable = true;
	}
}
