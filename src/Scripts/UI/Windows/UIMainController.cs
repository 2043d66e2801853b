/*
 * Keeps the game's UI windows: it finds, loads and registers them by name, tracks which are open,
 * and opens queued windows one at a time. A lookup checks the _windows registry first, then
 * windowsRoot's children, then loads from Resources and instantiates under the root. _windowsQueue
 * holds open windows in order with the last one topmost, and it is pruned on every read.
 * _pendingWindows holds windows waiting to open. Update opens the next pending window after
 * UIConstants.QUEUE_OPEN_DELAY once no window is open, and it passes Escape to the topmost window.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIMainController : MonoSingleton<UIMainController>
{
    /// <summary>
    /// Prepended to a window name when the window must be loaded: a request for "X" loads
    /// "Windows/X".
    /// </summary>
    private const string WINDOWS_PREFABS_PATH = "Windows/";

    public RectTransform windowsRoot;

    public UIWindowsAnimationController animationController;

    /// <summary>
    /// One window may sit under several keys: its nameId or prefab name, plus any name it was
    /// requested by.
    /// </summary>
    private readonly Dictionary<string, UIBaseWindow> _windows = new Dictionary<string, UIBaseWindow>();

    /// <summary>
    /// The last entry is the topmost window; GetOpenedWindows removes destroyed, inactive and
    /// invisible ones.
    /// </summary>
    private readonly List<UIBaseWindow> _windowsQueue = new List<UIBaseWindow>();

    private readonly Queue<UIBaseWindow> _pendingWindows = new Queue<UIBaseWindow>();

    public bool GraphicRaycasterEnabled { get; set; } = true;

    public static bool CanSafelyOpenPopup()
    {
        // True only when the controller exists, no window is open and none is pending.
        return HasInstance && Instance.GetOpenedWindows().Count == 0 && Instance._pendingWindows.Count == 0;
    }

    public static void LocalizeActiveObjects()
    {
        // FindObjectsOfType returns only active objects, so inactive ILocalize components miss the
        // switch.
        foreach (ILocalize localize in FindObjectsOfType<MonoBehaviour>().OfType<ILocalize>())
        {
            localize.OnLanguageSwitch();
        }
    }

    protected override void Init()
    {
        DontDestroyOnLoad(gameObject);
    }

    private void Update()
    {
        // The IsInvoking check keeps only one OpenNextInQueue scheduled, since this test runs
        // every frame while the condition holds.
        if (_pendingWindows.Count > 0 && GetOpenedWindows().Count == 0 && !IsInvoking("OpenNextInQueue"))
        {
            Invoke("OpenNextInQueue", UIConstants.QUEUE_OPEN_DELAY);
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // With no window open, Escape does nothing.
            UIBaseWindow top = GetOpenedWindows().LastOrDefault();
            if (top != null && !top.IsPreventWindowEscapeEnabled)
            {
                top.TryCloseWindowByEscapeButton();
            }
        }
    }

    public UIBaseWindow GetWindow(string windowName)
    {
        UIBaseWindow window;
        // A registered window that was destroyed compares equal to null and falls through to the
        // search.
        if (_windows.TryGetValue(windowName, out window) && window != null)
        {
            return window;
        }
        // Inactive children are searched too, by nameId or object name.
        window = windowsRoot.GetComponentsInChildren<UIBaseWindow>(true).FirstOrDefault(w => w.nameId == windowName || w.gameObject.name == windowName);
        if (window == null)
        {
            UIBaseWindow prefab = Resources.Load<UIBaseWindow>(WINDOWS_PREFABS_PATH + windowName);
            // With no prefab at that path, the method returns null and caches nothing.
            if (prefab == null)
            {
                return null;
            }
            window = LoadWindowByPrefab(prefab, true);
        }
        // Also caches the window under the requested name, which may differ from the key
        // LoadWindowByPrefab used.
        _windows[windowName] = window;
        return window;
    }

    public T GetWindow<T>(string windowName) where T : UIBaseWindow
    {
        // Null both when no window is found and when the window is not a T.
        return GetWindow(windowName) as T;
    }

    public T GetWindow<T>() where T : UIBaseWindow
    {
        // Never loads from Resources; it searches only registered windows and windowsRoot's
        // children, inactive ones included.
        return _windows.Values.OfType<T>().FirstOrDefault(w => w != null) ?? windowsRoot.GetComponentInChildren<T>(true);
    }

    public bool HasWindow(string windowName)
    {
        UIBaseWindow window;
        // Same lookup as GetWindow, without loading or caching.
        return (_windows.TryGetValue(windowName, out window) && window != null)
            || windowsRoot.GetComponentsInChildren<UIBaseWindow>(true).Any(w => w.nameId == windowName || w.gameObject.name == windowName);
    }

    public UIBaseWindow LoadWindowByPrefab(UIBaseWindow prefab, bool attachToRoot)
    {
        UIBaseWindow window = Instantiate(prefab, attachToRoot ? windowsRoot : null, false);
        // Drops the "(Clone)" suffix Unity adds, so lookups by object name match the prefab name.
        window.gameObject.name = prefab.gameObject.name;
        // Registers under nameId, or under the prefab name when nameId is empty, replacing any
        // window already under that key.
        _windows[string.IsNullOrEmpty(window.nameId) ? prefab.gameObject.name : window.nameId] = window;
        return window;
    }

    public void RemoveWindow(UIBaseWindow window)
    {
        // Every key pointing at the window is removed; the keys are copied to a list first because
        // a dictionary cannot change while it is being enumerated.
        foreach (string key in _windows.Where(p => p.Value == window).Select(p => p.Key).ToList())
        {
            _windows.Remove(key);
        }
        _windowsQueue.Remove(window);
        if (window != null)
        {
            Destroy(window.gameObject);
        }
    }

    public void AddWindowToQueue(UIBaseWindow window)
    {
        // Removing first keeps each window in the list once and moves a re-added window to the
        // top.
        _windowsQueue.Remove(window);
        _windowsQueue.Add(window);
    }

    public void RemoveWindowFromQueue(UIBaseWindow window)
    {
        _windowsQueue.Remove(window);
    }

    public void OpenInQueue(UIBaseWindow window)
    {
        // Opens at once only when nothing is open or pending. Otherwise the window waits its turn,
        // and a window already pending is not added twice.
        if (_pendingWindows.Count == 0 && GetOpenedWindows().Count == 0)
        {
            window.OpenWindow();
        }
        else if (!_pendingWindows.Contains(window))
        {
            _pendingWindows.Enqueue(window);
        }
    }

    public void ClearWindowsQueue()
    {
        // Forgets open and pending windows alike; no window is closed.
        _windowsQueue.Clear();
        _pendingWindows.Clear();
    }

    public void NotifyActiveWindows(UIEventsArgs args)
    {
        // Active children of windowsRoot are joined with registered windows that are active
        // anywhere. Union drops duplicates so each window gets the event once, and the list is
        // built before any window handles it.
        foreach (UIBaseWindow window in windowsRoot.GetComponentsInChildren<UIBaseWindow>().Union(_windows.Values.Where(w => w != null && w.gameObject.activeInHierarchy)).ToList())
        {
            window.ReceiveUIEvents(args);
        }
    }

    public bool CheckUIRaycast(Vector2 screenPoint)
    {
        if (!GraphicRaycasterEnabled)
        {
            return false;
        }
        return windowsRoot.GetComponentsInChildren<Graphic>().Any(g => g.enabled && g.rectTransform.rect.Contains(g.rectTransform.InverseTransformPoint(screenPoint)));
    }

    private void OpenNextInQueue()
    {
        // Checked again because a window may have opened during the delay.
        if (_pendingWindows.Count > 0 && GetOpenedWindows().Count == 0)
        {
            UIBaseWindow window = _pendingWindows.Dequeue();
            if (window != null)
            {
                window.OpenWindow();
            }
        }
    }

    private List<UIBaseWindow> GetOpenedWindows()
    {
        // Pruning happens in place and the live list is returned, so callers share it.
        _windowsQueue.RemoveAll(w => w == null || !w.gameObject.activeInHierarchy || !w.IsWindowVisible());
        return _windowsQueue;
    }
}
