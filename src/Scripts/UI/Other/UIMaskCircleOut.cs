/*
 * Animates a circular mask with DOTween. PlayMask activates the mask and its backdrop and shrinks
 * the mask from full size to zero over Duration, following Curve. HideMask grows the mask back
 * from zero to full size, and its coroutine turns both objects off once Duration has passed.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIMaskCircleOut : MonoBehaviour
{
	public Image Mask;

	public GameObject Back;

	public float Duration = 2f;

	/// <summary>
	/// Maps tween progress from 0 to 1, easing in and out by default.
	/// </summary>
	public AnimationCurve Curve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

	public void HideMask()
	{
		Mask.transform.localScale = Vector3.zero;
		Mask.transform.DOScale(Vector3.one, Duration).SetEase(Curve);
		// The coroutine waits the same Duration as the tween, so the objects turn off once the
		// growth is complete.
		StartCoroutine(WaitHideMask());
	}

	public void PlayMask()
	{
		Mask.gameObject.SetActive(true);
		Back.SetActive(true);
		Mask.transform.localScale = Vector3.one;
		Mask.transform.DOScale(Vector3.zero, Duration).SetEase(Curve);
	}

	private IEnumerator WaitHideMask()
	{
		// Duration is read when the wait starts; changing it afterwards does not shorten or extend
		// this wait.
		yield return new WaitForSeconds(Duration);
		Mask.gameObject.SetActive(false);
		Back.SetActive(false);
	}
}
