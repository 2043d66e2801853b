/*
 * Shows a captured screenshot as a sprite, resizes a target rect to the screenshot's aspect ratio,
 * and offers share or continue. OpenPopup takes over the texture. The sprite made from it and the
 * texture itself are destroyed when the window reaches the Closed state, so the texture cannot be
 * used after closing. Sharing posts to Facebook at most once per opening and closes the popup when
 * it completes.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UILocationScreenshotPopup : UIPopupWindow
{
    public Image mailImage;
    public int imgWidth;
    public int imgHeight;
    public int resWidth = 1920;
    public int resHeight = 1080;

    [Header("Screenshot dependence")]
    public RectTransform dependenceTarget;
    public float dependenceExtraWidth = 500f;
    public float dependenceMinWidth = 1300f;

    private Texture2D _screenShot;

    private bool _waitShare;

    protected override void CreateWindow()
    {
        base.CreateWindow();

        resWidth = Screen.width;
        resHeight = Screen.height;

        imgWidth = (int)mailImage.rectTransform.sizeDelta.x;
        imgHeight = (int)mailImage.rectTransform.sizeDelta.y;

        // Subscribed once at creation, so the cleanup runs on every close.
        OnChangeState += OnWindowClosed;
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
    }

    public void OpenPopup(Action<PopupCallbackParameters> callback, Texture2D screenShot)
    {
        _screenShot = screenShot;

        if (_screenShot != null)
        {
            // Example: a 1920x1080 shot (aspect about 1.78) with a target height of 1000 gives
            // 1778 − 500 = 1278. That is below the 1300 minimum, so the width becomes 1300.
            float aspect = (float)_screenShot.width/_screenShot.height;
            float targetWidth = dependenceTarget.rect.height*aspect - dependenceExtraWidth;
            if (targetWidth < dependenceMinWidth)
            {
                targetWidth = dependenceMinWidth;
            }
            dependenceTarget.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, targetWidth);
        }

        if (_screenShot != null)
        {
            // The sprite covers the whole texture, with its pivot at the bottom-left corner.
            mailImage.sprite = Sprite.Create(_screenShot, new Rect(0, 0, _screenShot.width, _screenShot.height), new Vector2(0, 0));
        }
        else
        {
            mailImage.sprite = null;
        }
        OpenPopup(callback);
    }

    public void OnShareButtonClick()
    {
        // _waitShare blocks repeat posts until the window closes and resets it.
        if (_waitShare)
            return;

        _waitShare = true;
        SharingItem item = MonoSingleton<SharingManager>.Instance.settings.GetItem(SharingManager.SharingType.Location);
        // OnContinueButtonClick is passed as the completion, so a finished share closes the popup
        // with Accepted.
        MonoSingleton<SharingManager>.Instance.PostToFacebook(item.title, item.subject, item.imagePath, _screenShot, OnContinueButtonClick);
    }

    public void OnContinueButtonClick()
    {
        CloseWindow(new PopupCallbackParameters(){CallbackType = PopupCallbackType.Accepted});
    }

    private void OnWindowClosed(WindowState state)
    {
        if (state == WindowState.Closed)
        {
            _waitShare = false;
            DestroyScreenShot();
        }
    }

    private void DestroyScreenShot()
    {
        if (mailImage != null && mailImage.sprite != null)
        {
            // The sprite is destroyed before its texture. Passing true lets DestroyImmediate
            // destroy them even when they are assets.
            DestroyImmediate(mailImage.sprite, true);
        }

        if (_screenShot != null)
        {
            DestroyImmediate(_screenShot, true);
        }   
    }

    /// <summary>
    /// Captures the main camera through SharingManager and shows the result as a full-texture
    /// sprite.
    /// </summary>
    private IEnumerator TakeScreenShot()
    {
        string path = MonoSingleton<SharingManager>.Instance.settings.GetItem(SharingManager.SharingType.Location).imagePath;

        yield return StartCoroutine(MonoSingleton<SharingManager>.Instance.GetScreenShot(path, CameraController.Instance.MainCamera, true, delegate(Texture2D result)
        {
            _screenShot = result;
        }, false));
        Sprite tempSprite = Sprite.Create(_screenShot, new Rect(0, 0, _screenShot.width, _screenShot.height), new Vector2(0, 0));
        mailImage.sprite = tempSprite;
    }
}
