/*
 * Starts loading the IPreloadable components under a window as soon as it begins opening. Awake
 * finds them, including inactive children, and subscribes to the window's state changes only if
 * any exist. On OpenAnimation or Opened, each one that is not loaded yet and can load is
 * preloaded, so the IsLoaded check stops a second load when both states arrive.
 */
using UnityEngine;

[RequireComponent(typeof(UIBaseWindow))]
public class PreloadOnWindowOpen : MonoBehaviour
{
	private IPreloadable[] _preloads;

	private UIBaseWindow _window;

	private bool _hasPreloads;

	private void Awake()
	{
		_window = GetComponent<UIBaseWindow>();
		// includeInactive is true, so hidden parts of the window are preloaded too.
		_preloads = GetComponentsInChildren<IPreloadable>(true);
		if (_preloads.Length > 0)
		{
			_window.OnChangeState += OnWindowChangeState;
		}
	}

	private void OnWindowChangeState(UIBaseWindow.WindowState state)
	{
		// Reacting to OpenAnimation as well as Opened starts loading while the open animation
		// still plays.
		if (state == UIBaseWindow.WindowState.Opened || state == UIBaseWindow.WindowState.OpenAnimation)
		{
			IPreloadable[] preloads = _preloads;
			foreach (IPreloadable preloadable in preloads)
			{
				if (!preloadable.IsLoaded() && preloadable.CanLoad())
				{
					preloadable.Preload();
				}
			}
		}
	}
}
