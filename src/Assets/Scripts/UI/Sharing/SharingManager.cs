/*
 * Persistent singleton that shares screenshots through the Android share chooser or as a Facebook
 * photo post, and captures camera images for them. Share runs a coroutine that builds a send
 * intent with a PNG from persistent storage, then waits until the app regains focus. isProcessing
 * blocks a second share while one is under way, and isFocus, set by OnApplicationFocus, ends the
 * wait.
 */
using Assets.Scripts.Quests;
using RanchoBlastAnalytics;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using Facebook.Unity;

public class SharingManager : MonoSingleton<SharingManager>
{
    public enum SharingType
    {
        Match3,
        Zoo,
        Location,
        Enclosure,
    }

    public SharingSettings settings;

    /// <summary>
    /// True from the start of a share until focus returns; a share requested during this time is
    /// skipped, but its onFocusBack still runs.
    /// </summary>
    public bool isProcessing;

    public bool isFocus;

    protected override void Init()
    {
        base.Init();
        DontDestroyOnLoad(gameObject);
        settings = AssetBundlesLoader.Instance.GetSharingSettings(null, "SharingSettings");
    }

    void OnApplicationFocus(bool focus)
    {
        isFocus = focus;
    }

    #region Sharing

    public void Share(
        string title = "",
        string subject = "",
        string body = "",
        string path = "",
        UnityAction onFocusBack = null)
    {
        StartCoroutine(SharingCoroutine(title, subject, body, path, onFocusBack));
    }

    IEnumerator SharingCoroutine(
        string title,
        string subject,
        string body,
        string path,
        UnityAction onFocusBack)
    {
        yield return new WaitForEndOfFrame();
        if (!isProcessing)
        {
            isProcessing = true;
            // In the editor no intent is built, but the coroutine still waits for focus, so
            // onFocusBack runs once the editor window has focus.
            if (!Application.isEditor)
            {
                AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
                AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
                intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

                AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
                // The path is resolved under persistentDataPath, so callers pass a name relative
                // to it, such as one written by GetScreenShot with save set.
                AndroidJavaObject fileObject = new AndroidJavaObject("java.io.File", GetFullPath(path));
                bool fileExists = fileObject.Call<bool>("exists");

                Debug.Log("File exist : " + fileExists);

                // With no file nothing is shown, yet the coroutine still waits for focus and then
                // calls onFocusBack.
                if (fileExists)
                {
                    AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("fromFile", fileObject);
                    intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
                    intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), body+"\nApp Store: https://apps.example/app/farm-game \nGoogle Play: https://play.example/store/apps/details?id=com.example.farmgame");
                    intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
                    intentObject.Call<AndroidJavaObject>("setType", "image/png");
                    AndroidJavaObject actionSend = intentObject.CallStatic<AndroidJavaObject>("createChooser", new object[] { intentObject, title });

                    AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    AndroidJavaObject currentActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
                    currentActivity.Call("startActivity", actionSend);
                }

            }
            // Focus is lost while the chooser is open, and its return counts as the end of the
            // share; if focus was never lost, the wait passes at once.
            yield return new WaitUntil(() => isFocus);
            isProcessing = false;
        }
        EventHelper.SafeCall(onFocusBack);
    }

    public void PostToFacebook(
      string contentTitle,
      string contentDescription,
      string path,
      Texture2D texture,
      Action callback)
    {
        StartCoroutine(
            PostToFacebookCoroutine(
                contentTitle,
                contentDescription,
                path,
                texture,
                callback));

        // The share is tracked as soon as the coroutine starts, before any upload or login has
        // happened, with the previous chapter id and the current match-3 level.
        MonoSingleton<RanchoBlastAnalyticsController>.Instance.TrackShare(
            "fb",
            MonoSingleton<QuestSystem>.Instance.PrevChaperId,
            "user",
            MonoSingleton<GameController>.Instance.GetMatch3Level());
    }

    IEnumerator PostToFacebookCoroutine(
        string contentTitle,
        string contentDescription,
        string path,
        Texture2D texture,
        Action callback)
    {
        yield return new WaitForEndOfFrame();

        // The texture must be readable for EncodeToPNG; path serves only as the upload's file name
        // here.
        byte[] screenshot = texture.EncodeToPNG();
        var wwwForm = new WWWForm();
        wwwForm.AddBinaryData("image", screenshot, path, "image/png");
        wwwForm.AddField("message", Language.Get("Share.CompleteLocation.Description", "Facebook") + "\nApp Store: https://apps.example/app/farm-game \nGoogle Play: https://play.example/store/apps/details?id=com.example.farmgame");
        PostImage(wwwForm, callback); // fb publish action
    }

    void PostImage(WWWForm wwwForm, Action callback)
    {
        // With publish permission the photo is posted and callback runs immediately, without
        // waiting for PostImageCallback.
        if (FacebookActions.HasPublishPermission())
        {
            FB.API("me/photos", HttpMethod.POST, PostImageCallback, wwwForm);
            EventHelper.SafeCall(callback);
        }
        else
        {
            FacebookActions.FbLoginCallBack loginCallback = x =>
            {
                // After login the post goes out only if publish permission was granted, but
                // callback runs either way.
                if (FacebookActions.HasPublishPermission())
                {
                    FB.API("me/photos", HttpMethod.POST, PostImageCallback, wwwForm);
                }
                EventHelper.SafeCall(callback);
            };

            // The login handler is attached only when the internet check passes; with no
            // connection the error is logged and callback is never called.
            FacebookActions.LoginToFbForPublishWithInternetChecking(hasInet =>
            {
                if (hasInet)
                {
                    FacebookActions.OnFbLogin += loginCallback;
                }
                else
                {
                    Debug.LogError("[PostImage] Cant login, no internet connection!");
                }
            });
        }
    }

    private void PostImageCallback(IGraphResult res)
    {
        if (res.Cancelled || !string.IsNullOrEmpty(res.Error))
        {
            Debug.LogError("[PostImage] me/photos Error! " + res.RawResult);
        }
        else
        {
            Debug.Log("[PostImage] me/photos Successful! " + res.RawResult);
        }
    }

    #endregion

    #region Methods

    public string GetFullPath(string path)
    {
        return Path.Combine(Application.persistentDataPath, path);
    }

    /// <summary>
    /// With save set, the PNG is written to persistentDataPath/path, replacing any older file, and
    /// the caller receives a texture reloaded from that file; otherwise the in-memory screenshot is
    /// passed directly.
    /// </summary>
    public IEnumerator GetScreenShot(
        string path,
        Camera camera,
        bool enableCamera = false,
        UnityAction<Texture2D> texture = null,
        bool save = false)
    {
        yield return new WaitForEndOfFrame();
        string fullpath = GetFullPath(path);
        if (save && File.Exists(fullpath))
        {
            File.Delete(fullpath);
        }

        RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 24);
        camera.targetTexture = rt;
        camera.Render();

        // ReadPixels copies from the active render texture, so rt must be made active first; it is
        // then reset and the camera detached before rt is destroyed.
        RenderTexture.active = rt;
        Texture2D screenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        screenShot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        screenShot.Apply();

        RenderTexture.active = null;
        camera.targetTexture = null;
        Destroy(rt);

        if (save)
        {
            byte[] bytes = screenShot.EncodeToPNG();
            File.WriteAllBytes(fullpath, bytes);
        }

        // The camera is left enabled or disabled according to enableCamera, whatever its state was
        // before the capture.
        camera.enabled = enableCamera;

        if (save)
        {
            // When saved, the in-memory copy is destroyed and the caller gets the texture loaded
            // back through GetTexture.
            DestroyImmediate(screenShot, true);
            yield return StartCoroutine(GetTexture(fullpath, texture));
        }
        else
        {
            EventHelper.SafeCall(texture, screenShot);
        }
    }

    public IEnumerator GetTexture(string path, UnityAction<Texture2D> texture)
    {
        var www = new WWW("file://" + path);
        yield return www;
        EventHelper.SafeCall(texture, www.texture);
    }

    #endregion
}
