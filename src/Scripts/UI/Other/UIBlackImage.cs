/*
 * Shows or hides a dimming overlay by running its animation and toggling the attached objects
 * together, and records which call came last for IsShow.
 */
using UnityEngine;

public class UIBlackImage : MonoBehaviour
{
	public GameObject[] attachedObjects;

	public UIElementBaseAnimation uiAnimation;

	/// <summary>
	/// Set as soon as Show or Hide is called, not when the animation finishes.
	/// </summary>
	private bool _isShow;

	public void Show()
	{
		uiAnimation.ShowElement();
		GameObject[] array = attachedObjects;
		foreach (GameObject gameObject in array)
		{
			gameObject.SetActive(true);
		}
		_isShow = true;
	}

	public void Hide()
	{
		uiAnimation.HideElement();
		GameObject[] array = attachedObjects;
		foreach (GameObject gameObject in array)
		{
			gameObject.SetActive(false);
		}
		_isShow = false;
	}

	public bool IsShow()
	{
		return _isShow;
	}
}
