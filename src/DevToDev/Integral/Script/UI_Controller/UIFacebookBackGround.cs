using UnityEngine;
using System;

/// <summary>
/// Фоновое окно, перекрывающее интерфейс игры на время диалога входа через Facebook.
/// Закрывается по событию FacebookActions.OnFbLogin.
/// </summary>
public class UIFacebookBackGround : UIBaseWindow {

    /// <summary>
    /// Событие, при открытии окна
    /// </summary>
    public System.Action OpenCallBack;

    public override void OpenWindow()
    {
        base.OpenWindow();
        // Subscribes on every opening and unsubscribes in CloseWindow. Opening twice without
        // closing adds the handler twice.
        FacebookActions.OnFbLogin += CloseFbNativeLoginWindowCallBack;
    }

    /// <summary>
    /// Закрывает окно после завершения входа через Facebook.
    /// </summary>
    public void CloseFbNativeLoginWindowCallBack(bool result)
    {
        // The login result is ignored, so the window closes whether login succeeded or failed.
        CloseWindow();
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
        FacebookActions.OnFbLogin -= CloseFbNativeLoginWindowCallBack;
    }
}
