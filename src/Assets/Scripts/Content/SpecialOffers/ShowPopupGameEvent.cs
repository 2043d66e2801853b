/*
 * A queued game event that, when run, fetches the named window as type T and passes it to the
 * callback; nothing happens without a window or a callback.
 */
using System;

public class ShowPopupGameEvent<T> : GameEvent where T : UIBaseWindow
{
    private readonly string _windowName;
    private readonly Action<T> _onShow;

    public ShowPopupGameEvent(string windowName, Action<T> onShow, GameEventsPriority priority, string id) : base(priority, id)
    {
        _windowName = windowName;
        _onShow = onShow;
    }

    public override void Execute()
    {
        var window = UIMainController.Instance.GetWindow<T>(_windowName);
        if (window != null && _onShow != null)
        {
            _onShow(window);
        }
    }
}
