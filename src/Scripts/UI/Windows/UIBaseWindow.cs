/*
 * Base behaviour for UI windows: on Awake a window instantiates its preloaded child windows and
 * popups, registers child windows under its child container by nameId, then opens or hides itself
 * according to the serialized CurrentState. Switching opens one child by key and calls CloseWindow
 * on every other child of the same parent. Opening and closing go through the UIMainController
 * singleton, which plays animations when it has an animation controller; otherwise the GameObject
 * is toggled directly. SwitchState records the new state, dequeues a closing active window unless
 * escape prevention is set, and raises OnChangeState only on an actual change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class UIBaseWindow : MonoBehaviour
{
	public enum WindowState
	{
		Open,
		/// <summary>
		/// Opened has the same value as Open, so comparisons against either name are equal.
		/// </summary>
		Opened = Open,
		Closed,
		CloseAnimation,
		OpenAnimation
	}

	public static class EState
	{
		public const WindowState Opened = WindowState.Open;
	}

	[Serializable]
	public class ChildPanelInfo
	{
		public GameObject Panel;

		public GameObject ParentObject;
	}

	public string nameId;

	public WindowState CurrentState;

	public UIBaseWindow ParentWindow;

	public RectTransform ContainerForChilds;

	public RectTransform ContainerForPopups;

	public UIBaseWindow[] windowsToPreload;

	public UIBaseWindow[] popupsToPreload;

	public ChildPanelInfo[] childPanels;

	public UIBaseWindowAnimation windowAnimation;

	public bool cannotBeClosed;

	[SerializeField]
	private bool _preventWindowEscape;

	private Dictionary<string, UIBaseWindow> _childWindows = new Dictionary<string, UIBaseWindow>();

	private List<UIBaseWindow> _childPopups = new List<UIBaseWindow>();

	public event Action<WindowState> OnChangeState;

	public bool IsPreventWindowEscapeEnabled
	{
		get
		{
			return _preventWindowEscape;
		}
	}

	private void Awake()
	{
		CreateWindow();
	}

	public UIBaseWindow SwitchAndGetWindow(string nameId)
	{
		// A window without a parent switches among its own children, while a child switches among
		// its siblings through its parent.
		UIBaseWindow uIBaseWindow = ParentWindow ?? this;
		return uIBaseWindow.SwitchAndGetChildWindow(nameId);
	}

	public void SwitchWindow(string nameId)
	{
		SwitchAndGetWindow(nameId);
	}

	public UIBaseWindow SwitchAndGetChildWindow(string nameId)
	{
		UIBaseWindow result = null;
		foreach (KeyValuePair<string, UIBaseWindow> childWindow in _childWindows)
		{
			UIBaseWindow value = childWindow.Value;
			// nameId must not be null, or Equals throws. If no key matches, every child gets
			// CloseWindow and null is returned.
			if (nameId.Equals(childWindow.Key))
			{
				value.OpenWindow();
				result = value;
			}
			else
			{
				value.CloseWindow();
			}
		}
		return result;
	}

	public void SwitchChildWindow(string nameId)
	{
		SwitchAndGetChildWindow(nameId);
	}

	public virtual void OpenWindow()
	{
		// Windows with escape prevention enabled are never added to the controller's queue.
		if (!IsPreventWindowEscapeEnabled)
		{
			UIMainController.Instance.AddWindowToQueue(this);
		}
		if (UIMainController.Instance.animationController != null)
		{
			UIMainController.Instance.animationController.PlayOpenAnimation(this);
		}
		else
		{
			base.gameObject.SetActive(true);
			// Without an animation controller, the state goes straight to Open.
			SwitchState(WindowState.Open);
		}
	}

	public virtual void OpenWindow(object paramsData)
	{
	}

	[ContextMenu("OpenWindowInQueue")]
	public virtual void OpenWindowInQueue()
	{
		UIMainController.Instance.OpenInQueue(this);
	}

	public virtual void CloseWindow()
	{
		// When cannotBeClosed is set, this does nothing, including when it is reached through
		// child switching or the escape button.
		if (!cannotBeClosed)
		{
			if (UIMainController.Instance.animationController != null)
			{
				UIMainController.Instance.animationController.PlayCloseAnimation(this);
			}
			else
			{
				HideWindowImmediately();
			}
		}
	}

	public virtual void TryCloseWindowByEscapeButton()
	{
		// The first active child panel wins, so escape hides that panel and reactivates its
		// ParentObject instead of closing the window.
		ChildPanelInfo childPanelInfo = childPanels.FirstOrDefault((ChildPanelInfo o) => o.Panel.activeSelf);
		if (childPanelInfo == null)
		{
			CloseWindow();
		}
		else
		{
			childPanelInfo.Panel.SetActive(false);
			childPanelInfo.ParentObject.SetActive(true);
		}
	}

	public virtual void HideWindowImmediately()
	{
		if (UIMainController.Instance.animationController != null)
		{
			UIMainController.Instance.animationController.HideImmediately(this);
		}
		// The state is set to Closed before deactivation because SwitchState only dequeues the
		// window while its GameObject is still active.
		SwitchState(WindowState.Closed);
		base.gameObject.SetActive(false);
	}

	public bool IsWindowCompletelyOpen()
	{
		return CurrentState == WindowState.Open;
	}

	public bool IsWindowCompletelyClosed()
	{
		return CurrentState == WindowState.Closed;
	}

	public virtual bool IsWindowVisible()
	{
		// Unlike IsWindowCompletelyOpen, this also counts a window that is still animating open.
		return CurrentState == WindowState.Open || CurrentState == WindowState.OpenAnimation;
	}

	public UIBaseWindow AddChildPopup(UIBaseWindow prefab)
	{
		if (ContainerForPopups != null)
		{
			// Without a popup container this returns null. Otherwise the popup is tracked, so
			// DestroyWindow later hands it to the controller.
			UIBaseWindow uIBaseWindow = UIMainController.Instance.LoadWindowByPrefab(prefab, false);
			uIBaseWindow.transform.SetParent(ContainerForPopups, false);
			_childPopups.Add(uIBaseWindow);
			return uIBaseWindow;
		}
		return null;
	}

	public void DestroyWindow()
	{
		foreach (UIBaseWindow value in _childWindows.Values)
		{
			UIMainController.Instance.RemoveWindow(value);
		}
		foreach (UIBaseWindow childPopup in _childPopups)
		{
			UIMainController.Instance.RemoveWindow(childPopup);
		}
		// Child windows and popups are passed to the controller for removal before this object is
		// destroyed.
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void SwitchState(WindowState state)
	{
		WindowState currentState = CurrentState;
		CurrentState = state;
		if (!IsPreventWindowEscapeEnabled && CurrentState == WindowState.Closed && base.gameObject.activeSelf)
		{
			UIMainController.Instance.RemoveWindowFromQueue(this);
		}
		// Listeners fire only on a real transition, so a Closed to Closed switch raises nothing.
		if (this.OnChangeState != null && CurrentState != currentState)
		{
			this.OnChangeState(CurrentState);
		}
	}

	public void PreventWindowEscape()
	{
		PreventWindowEscape(true);
	}

	public void PreventWindowEscape(bool value)
	{
		_preventWindowEscape = value;
	}

	public void BringToTheForeground()
	{
		base.transform.SetAsLastSibling();
	}

	public virtual void ReceiveUIEvents(UIEventsArgs args)
	{
	}

	protected virtual void CreateWindow()
	{
		PreloadChilds();
		// CurrentState, as set in the inspector, decides whether the window starts open or hidden.
		bool flag = CurrentState == WindowState.Open;
		if (flag)
		{
			OpenWindow();
		}
		else
		{
			HideWindowImmediately();
		}
	}

	private void PreloadChilds()
	{
		if (ContainerForChilds != null)
		{
			UIBaseWindow[] array = windowsToPreload;
			foreach (UIBaseWindow prefab in array)
			{
				UIBaseWindow uIBaseWindow = UIMainController.Instance.LoadWindowByPrefab(prefab, false);
				uIBaseWindow.transform.SetParent(ContainerForChilds, false);
			}
			// Children are counted after preloading, so both the instantiated prefabs and the
			// children already present are registered. Dictionary.Add throws on a duplicate
			// nameId.
			int childCount = ContainerForChilds.gameObject.transform.childCount;
			for (int j = 0; j < childCount; j++)
			{
				Transform child = ContainerForChilds.gameObject.transform.GetChild(j);
				UIBaseWindow component = child.GetComponent<UIBaseWindow>();
				if (component != null)
				{
					_childWindows.Add(component.nameId, component);
					// This ParentWindow link makes SwitchWindow on a child switch among its
					// siblings.
					component.ParentWindow = this;
				}
			}
		}
		if (ContainerForPopups != null)
		{
			UIBaseWindow[] array2 = popupsToPreload;
			foreach (UIBaseWindow prefab2 in array2)
			{
				UIBaseWindow uIBaseWindow2 = UIMainController.Instance.LoadWindowByPrefab(prefab2, false);
				uIBaseWindow2.transform.SetParent(ContainerForPopups, false);
				_childPopups.Add(uIBaseWindow2);
			}
		}
	}
}
