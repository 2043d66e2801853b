/*
 * Lays out a row of UITurningPickElement cards and animates picking one. A pick folds the previous
 * choice and slides the whole row. The row is then shifted so the picked card sits at the middle
 * index, and that card unfolds at x = 0. All cards are assumed to be the same size, and positions
 * are computed from the folded and unfolded widths. The callbacks mark each stage of the sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Utilities;
using DG.Tweening;
using UnityEngine;

public class UITurningPickGroup : MonoBehaviour
{
	[Header("TweeningSettings")]
	public float TransitionDuration = 0.5f;

	public float ExtraPauseDuration = 0.2f;

	public AnimationCurve HidingMovement = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

	public AnimationCurve TurnaroundMovementDefault = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

	public AnimationCurve TurnaroundMovementPick = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

	public AnimationCurve ShowingMovement = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

	public AnimationCurve PickPanelHide = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

	public AnimationCurve PickPanelShow = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

	/// <summary>
	/// This curve starts and ends at 0, so the extra scale it drives returns to nothing.
	/// </summary>
	public AnimationCurve PickPanelHideExtraScale = AnimationCurve.EaseInOut(0f, 0f, 1f, 0f);

	public AnimationCurve AcceptButtonHide = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

	public AnimationCurve AcceptButtonShow = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

	public AnimationCurve DeclineButtonHide = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

	public AnimationCurve DeclineButtonShow = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

	public Color DarkenedColor = Color.gray;

	/// <summary>
	/// Wait before folding when a previous pick exists.
	/// </summary>
	public float RebuildDelay;

	public Action OnFold;

	public Action OnUnfold;

	public Action OnTurnaround;

	public Action OnUnfoldComplete;

	private List<UITurningPickElement> _elements = new List<UITurningPickElement>();

	private UITurningPickElement _previousPickedElement;

	private UITurningPickElement _pickedElement;

	private float _elementFoldedWidth;

	private float _elementUnfoldedWidth;

	private void Start()
	{
		UITurningPickElement[] componentsInChildren = GetComponentsInChildren<UITurningPickElement>();
		foreach (UITurningPickElement element in componentsInChildren)
		{
			AddElement(element);
		}
		RebuildElements(instantly: true);
	}

	public void AddElement(UITurningPickElement element)
	{
		if (!_elements.Contains(element))
		{
			_elements.Add(element);
			// Each added element overwrites both widths, so the last element added sets the sizes
			// used for all of them.
			_elementFoldedWidth = element.FoldedWidth;
			_elementUnfoldedWidth = element.UnfoldedWidth;
			// The click handler keeps the element itself, not an index, so later reordering of the
			// list does not break it.
			element.button.onClick.AddListener(delegate
			{
				PickElement(element);
			});
			element.SetFoldState(folded: true, instantly: true);
		}
	}

	/// <summary>
	/// Resets colors, scale and interactability, then forgets all elements. Positions are not
	/// changed.
	/// </summary>
	public void ClearElements()
	{
		foreach (UITurningPickElement element in _elements)
		{
			element.panelBackground.color = Color.white;
			element.button.image.color = Color.white;
			element.glow.color = Color.white.SetAlpha(0f);
			element.transform.localScale = Vector3.one;
			element.SetButtonsInteractability(interactable: true);
		}
		_previousPickedElement = null;
		_pickedElement = null;
		_elements.Clear();
	}

	public void PickElement(UITurningPickElement element)
	{
		_previousPickedElement = _pickedElement;
		_pickedElement = element;
		RebuildElements(instantly: false);
	}

	public void RebuildElements(bool instantly)
	{
		if (instantly)
		{
			for (int i = 0; i < _elements.Count; i++)
			{
				// Instant layout uses the folded-only offset shifted left by a third of a folded
				// width. For example, with 5 cards 100 wide, card 0 lands at about -183.3 and card
				// 4 at about 216.7.
				_elements[i].RectTransform.anchoredPosition = new Vector2(GetNativePos(i, withUnfolded: false) - _elementFoldedWidth / 3f, 0f);
			}
		}
		else
		{
			StartCoroutine(RebuildElementsRoutine());
		}
	}

	private float GetNativePos(int elementInd, bool withUnfolded = true)
	{
		// Offset that places the row. For example, with 5 cards, a folded width of 100 and an
		// unfolded width of 300, the offset is 100*3/2 = 150, plus 150 with the unfolded width
		// added, giving 300. Card 0 then sits at -300 and card 2 at -100.
		float num = _elementFoldedWidth * (float)(_elements.Count - 2) / 2f;
		if (withUnfolded)
		{
			num += _elementUnfoldedWidth / 2f;
		}
		return (float)elementInd * _elementFoldedWidth - num;
	}

	private IEnumerator RebuildElementsRoutine()
	{
		// The middle index is Count/2. For 5 cards it is 2; for 4 cards it is also 2, which is
		// right of center.
		int middleInd = _elements.Count / 2;
		// For example, a transition of 0.5 and a pause of 0.2 give 0.7 seconds between stages. A
		// first pick then takes 0.7 + 0.6 = 1.3 seconds to finish.
		float intervalTime = TransitionDuration + ExtraPauseDuration;
		foreach (UITurningPickElement element in _elements)
		{
			element.SetButtonsInteractability(interactable: false);
		}
		// On the first pick nothing is unfolded yet, so both waits around Fold are skipped.
		if (_previousPickedElement != null)
		{
			yield return new WaitForSeconds(RebuildDelay);
		}
		Fold();
		if (_previousPickedElement != null)
		{
			yield return new WaitForSeconds(intervalTime);
		}
		Turnaround(middleInd);
		yield return new WaitForSeconds(intervalTime);
		Unfold(middleInd);
		yield return new WaitForSeconds(TransitionDuration + 0.1f);
		// The picked card stays non-interactive here. Its accept and decline buttons were enabled
		// by its own unfold routine.
		foreach (UITurningPickElement element2 in _elements)
		{
			if (element2 != _pickedElement)
			{
				element2.SetButtonsInteractability(interactable: true);
			}
		}
		if (OnUnfoldComplete != null)
		{
			OnUnfoldComplete();
		}
	}

	private void Turnaround(int middleInd)
	{
		if (OnTurnaround != null)
		{
			OnTurnaround();
		}
		// The picked card's offset from the middle. A positive value means the picked card is to
		// the right of the middle.
		int num = _elements.IndexOf(_pickedElement) - middleInd;
		if (num > 0)
		{
			// Cards on the side away from the picked card are sent behind the others in draw
			// order.
			for (int num2 = middleInd - 1; num2 >= 0; num2--)
			{
				_elements[num2].RectTransform.SetAsFirstSibling();
			}
		}
		else
		{
			for (int i = middleInd + 1; i < _elements.Count; i++)
			{
				_elements[i].RectTransform.SetAsFirstSibling();
			}
		}
		// Later positions are computed from the new order that Shift returns for the negated
		// offset.
		_elements = _elements.Shift(-num);
		for (int j = 0; j < _elements.Count; j++)
		{
			// Cards on the picked card's side of the middle use the pick curve. When the offset is
			// 0, every card uses the default curve.
			bool flag = (num < 0 && j >= middleInd) || (num > 0 && j <= middleInd);
			// The row stays in folded spacing during the turn. With the example sizes, the cards
			// sit at -200, -100, 0, 100 and 200.
			_elements[j].RectTransform.DOAnchorPosX(GetNativePos(j) + _elementFoldedWidth, TransitionDuration).SetEase(flag ? TurnaroundMovementPick : TurnaroundMovementDefault);
		}
		foreach (UITurningPickElement element in _elements)
		{
			// Over half the transition, the other cards darken while the picked card turns white
			// and its glow fades in.
			element.panelBackground.DOColor((!(element == _pickedElement)) ? DarkenedColor : Color.white, TransitionDuration / 2f);
			element.button.image.DOColor((!(element == _pickedElement)) ? DarkenedColor : Color.white, TransitionDuration / 2f);
			element.glow.DOColor((!(element == _pickedElement)) ? Color.white.SetAlpha(0f) : Color.white, TransitionDuration / 2f);
		}
		// The picked card grows to 1.05 and draws above the rest. FoldRoutine later scales it back
		// to 1.
		_pickedElement.transform.DOScale(1.05f, TransitionDuration).SetEase(PickPanelShow);
		_pickedElement.RectTransform.SetAsLastSibling();
	}

	private void Fold()
	{
		if (OnFold != null)
		{
			OnFold();
		}
		// The previous pick folds with animation while every card slides into folded spacing.
		if ((bool)_previousPickedElement)
		{
			_previousPickedElement.SetFoldState(folded: true);
		}
		for (int i = 0; i < _elements.Count; i++)
		{
			_elements[i].RectTransform.DOAnchorPosX(GetNativePos(i) + _elementFoldedWidth, TransitionDuration).SetEase(HidingMovement);
		}
	}

	private void Unfold(int middleInd)
	{
		if (OnUnfold != null)
		{
			OnUnfold();
		}
		_pickedElement.SetFoldState(folded: false);
		// The card at the middle index is centered at x = 0.
		_elements[middleInd].RectTransform.DOAnchorPosX(0f, TransitionDuration).SetEase(ShowingMovement);
		for (int i = 0; i < middleInd; i++)
		{
			// With the example sizes, cards left of the middle go to -300 and -200. This leaves
			// room for the 300-wide unfolded card spanning -150 to 150.
			_elements[i].RectTransform.DOAnchorPosX(GetNativePos(i), TransitionDuration).SetEase(ShowingMovement);
		}
		for (int j = middleInd + 1; j < _elements.Count; j++)
		{
			// Cards right of the middle are pushed over by the extra unfolded width. With the
			// example sizes, card 3 lands at 0 + 200 = 200 and card 4 at 300.
			_elements[j].RectTransform.DOAnchorPosX(GetNativePos(j) + _elementUnfoldedWidth - _elementFoldedWidth, TransitionDuration).SetEase(ShowingMovement);
		}
	}
}
