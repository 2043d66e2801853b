/*
 * Runs window open and close transitions along with the matching state changes on UIBaseWindow.
 * Each call first stops any transition already running for that window, so _playing keeps at most
 * one coroutine per window. Windows without a windowAnimation switch state at once. Others enter
 * OpenAnimation or CloseAnimation, and a coroutine steps the animation each frame and, when it
 * ends, sets Open or closes and hides the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIWindowsAnimationController : MonoBehaviour
{
    private readonly Dictionary<UIBaseWindow, Coroutine> _playing = new Dictionary<UIBaseWindow, Coroutine>();

    public void PlayOpenAnimation(UIBaseWindow window)
    {
        StopWindowAnimation(window);
        window.gameObject.SetActive(true);
        if (window.windowAnimation == null)
        {
            window.SwitchState(UIBaseWindow.WindowState.Open);
            return;
        }
        window.SwitchState(UIBaseWindow.WindowState.OpenAnimation);
        window.windowAnimation.PlayOpenAnimation();
        _playing[window] = StartCoroutine(WaitForAnimation(window, true));
    }

    public void PlayCloseAnimation(UIBaseWindow window)
    {
        StopWindowAnimation(window);
        // An inactive window, or one without an animation, is closed and hidden at once.
        if (window.windowAnimation == null || !window.gameObject.activeInHierarchy)
        {
            Close(window);
            return;
        }
        window.SwitchState(UIBaseWindow.WindowState.CloseAnimation);
        window.windowAnimation.PlayCloseAnimation();
        _playing[window] = StartCoroutine(WaitForAnimation(window, false));
    }

    public void HideImmediately(UIBaseWindow window)
    {
        StopWindowAnimation(window);
        // Hides without changing the state; a window already Closed is left alone.
        if (window.windowAnimation != null && window.CurrentState != UIBaseWindow.WindowState.Closed)
        {
            window.windowAnimation.HideImmediately();
        }
    }

    private void StopWindowAnimation(UIBaseWindow window)
    {
        Coroutine routine;
        if (_playing.TryGetValue(window, out routine))
        {
            _playing.Remove(window);
            StopCoroutine(routine);
            window.windowAnimation.StopAnimation();
        }
    }

    private IEnumerator WaitForAnimation(UIBaseWindow window, bool opening)
    {
        // The first check happens one frame after the animation was started.
        yield return null;
        // A destroyed window compares equal to null and ends the loop; it is then only dropped
        // from _playing.
        while (window != null && window.windowAnimation.IsAnimationPlaying())
        {
            window.windowAnimation.UpdateAnimation();
            yield return null;
        }
        _playing.Remove(window);
        if (window == null)
        {
            yield break;
        }
        if (opening)
        {
            window.SwitchState(UIBaseWindow.WindowState.Open);
        }
        else
        {
            Close(window);
        }
    }

    private static void Close(UIBaseWindow window)
    {
        // An inactive window keeps its state but is still hidden.
        if (window.gameObject.activeSelf)
        {
            window.SwitchState(UIBaseWindow.WindowState.Closed);
        }
        window.HideWindowImmediately();
    }
}
