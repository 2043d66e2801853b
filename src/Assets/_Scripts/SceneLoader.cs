/*
 * Persistent singleton that drives startup and scene switching. StartGame logs in to the game
 * server, then checks the version, fetches the bundle list, loads the initial bundles and finally
 * opens Level_scene. Scene changes go through Load, which records the previous and target names
 * and runs LoadRoutine. Inside LoadRoutine, ToyToyScene is layered additively over Level_scene and
 * later unloaded again. The start-screen button properties, loading screens and Facebook callbacks
 * all go through shared UIMainController windows. Listeners receive (previous, target) pairs
 * through two static events.
 */
using System;
using System.Collections;
using Assets.Scripts.Core;
using Assets.Scripts.Server;
using Assets.Scripts.Utilities;
using Facebook.Unity;
using RanchoBlastAnalytics;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoSingleton<SceneLoader>
{
    /// <summary>
    /// Raised from LoadRoutine with the previous and target scene names, after the fixed wait and
    /// UI switching but before the scene operation starts.
    /// </summary>
    public static event Action<string, string> OnSceneStartLoad;
    /// <summary>
    /// Raised with the same pair once the load or unload operation reports done.
    /// </summary>
    public static event Action<string, string> OnSceneWasLoaded;

    /// <summary>
    /// Set by Load and cleared only by ResetLoadingQueue. While it is true, every Load call is
    /// dropped, so something must reset it after a transition before the next one can run.
    /// </summary>
    private bool _loadingQueue;
    /// <summary>
    /// Set just before the server login request, so only the first login callback continues into
    /// EnterGame; later callbacks return early.
    /// </summary>
    private bool _waitingForLogin;

    /// <summary>
    /// Load copies CurrentSceneName here before overwriting it, and LoadRoutine chooses an additive
    /// load, an unload or a full load from this pair.
    /// </summary>
    public string LastSceneName = "GameStart";
    public string CurrentSceneName = string.Empty;

    private InitialBundlesLoader _initialBundlesLoader = new InitialBundlesLoader();

    /// <summary>
    /// Each start-screen property looks up the StartScreen window on every access, so they work
    /// only while that window is registered.
    /// </summary>
    public GameObject CheatButtons
    {
        get { return UIMainController.Instance.GetWindow<UIStartScreenWindow>("StartScreen").CheatButton; }
    }

    public GameObject StartButton
    {
        get { return UIMainController.Instance.GetWindow<UIStartScreenWindow>("StartScreen").StartButton; }
    }

    public GameObject FacebookButton
    {
        get { return UIMainController.Instance.GetWindow<UIStartScreenWindow>("StartScreen").FacebookButton; }
    }

    public GameObject GameName
    {
        get { return UIMainController.Instance.GetWindow<UIStartScreenWindow>("StartScreen").GameName; }
    }

    public GameObject ResetButton
    {
        get { return UIMainController.Instance.GetWindow<UIStartScreenWindow>("StartScreen").ResetButton; }
    }

    public GameObject Loading
    {
        get { return UIMainController.Instance.GetWindow<UIStartScreenWindow>("StartScreen").Loading; }
    }

    /// <summary>
    /// Prefers the scene named by CurrentSceneName, because ToyToyScene is loaded additively and
    /// need not be Unity's active scene. Falls back to SceneManager only when no instance exists.
    /// </summary>
    public static Scene GetActiveScene()
    {
        if (Instance != null)
        {
            return SceneManager.GetSceneByName(Instance.CurrentSceneName);
        }
        
        return SceneManager.GetActiveScene();
    }

    public bool IsLoadingQueue
    {
        get { return _loadingQueue; }
    }


    /// <summary>
    /// Survives scene loads. FbAlreadyLoginCallBack stays subscribed until the server-login
    /// callback removes it.
    /// </summary>
    protected override void Init()
    {
        DontDestroyOnLoad(this);
        FacebookActions.InitFbSdk();
        FacebookActions.OnFbLogin += FbAlreadyLoginCallBack;
    }

    private void Start()
    {
        SimpleGC.Instance.AuthenticateUser();
    }

    public void StartGame()
    {
        StartGame(false);
    }

    public void StartFacebook()
    {
        // Subscribes before logging in so the result reaches StartGame(true), which rechecks the
        // login state and stops if it failed.
        FacebookActions.OnFbLogin += FbLoginCallBack;
        FacebookActions.LoginToFbWithInternetChecking(FacebookActions.FbLoginRewardedType.None);
    }

    public void LoadGarden()
    {
        Load("Level_scene");
    }
    
    public void TryStartMatch3()
    {
        UIGameWindow gameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        if (gameUI != null)
        {
            gameUI.HideHUD();
        }
        
        // The HUD is hidden up front and shown again only on the no-lives path. If the player
        // accepts the popup while GameUI still exists, the method calls itself, so hearts are
        // checked again and the popup can reopen.
        if (GameController.Instance.GetHearts() > 0 || GameController.Instance.IsInfinityLivesActive)
        {
            StorageController.Instance.SaveAll(false, false);
       
            if(FadeManager.Instance != null )
                FadeManager.Instance.Fade(true, 0.6f);

            Load("ToyToyScene");
        }
        else
        {
            if (gameUI != null)
            {
                gameUI.ShowHUD();
            }

            UIMoreLivesPopUp window = UIMainController.Instance.GetWindow<UIMoreLivesPopUp>("GetMoreLives");
            window.OpenPopup(delegate(PopupCallbackParameters result)
            {
                if (UIMainController.Instance.HasWindow("GameUI") &&
                    result.CallbackType == PopupCallbackType.Accepted)
                {
                    TryStartMatch3();
                }
            });
        }
    }

    public float GetBundlesLoadingProgress()
    {
        // Halves the loader's value; for example, 0.8 from the loader is reported as 0.4.
        return _initialBundlesLoader.GetProgressValue() / 2.0f;
    }

    public void ResetLoadingQueue()
    {
        _loadingQueue = false;
    }

    /// <summary>
    /// Start of the startup chain. Buttons are disabled and the loading screen is shown before the
    /// server request, so the start controls cannot trigger a second login. With fbLoginRequired
    /// set and no Facebook session, nothing happens.
    /// </summary>
    private void StartGame(bool fbLoginRequired)
    {
        if (fbLoginRequired && !FacebookActions.IsFacebookLoggedIn())
        {
            if (ResourceManager.GetGeneralSettings().DebugMode)
            {
                Debug.Log("Problem with FB Login");
            }

            return;
        }
        
        DisableButtons();
        // CurrentSceneName is not ToyToyScene at startup, so the regular SceneLoadingScreen opens.
        ShowLoadingScreen();
        _waitingForLogin = true;
       
        GameServer.Instance.Login(OnGameServerLoginStartLoading);
    }

    private void EnterGame()
    {
        Debug.Log("SceneLoader::EnterGame()");
        Server.Instance.CheckVersion(() =>
        {
            // The bundle-list request and game-enter tracking run only after the version check
            // calls back.
            Server.Instance.GetBundleList(LoadInitialBundles);

            if (AnalyticsController.HasInstance)
            {
                AnalyticsController.Instance.TrackGameEnter();
            }
        });
    }

    private void Load(string name)
    {
        if (_loadingQueue)
        {
            return;
        }

        _loadingQueue = true;

        // The previous name is recorded before the target overwrites it; LoadRoutine reads both.
        LastSceneName = CurrentSceneName;
        CurrentSceneName = name;
        StartCoroutine(LoadRoutine());
    }

    private IEnumerator LoadRoutine()
    {
        ShowLoadingScreen(true);
        // Waits two seconds with the loading screen open before changing any UI or starting the
        // scene operation.
        yield return new WaitForSeconds(2f);
        if (LastSceneName == "ToyToyScene")
        {
            // Set whenever the player leaves the match-3 scene, before the operation that unloads
            // or replaces it starts.
            StorageController.Instance.WaitForReapply = true;
        }

        // BlastCanvas is active only while ToyToyScene is the target; a transition to GameStart
        // leaves it unchanged.
        if (CurrentSceneName != "GameStart")
            BlastCanvas.Instance.gameObject.SetActive(CurrentSceneName == "ToyToyScene");

        // Level_scene stays loaded under the additive ToyToyScene, so its objects, characters, HUD
        // and achievement popup are hidden rather than destroyed. The next branch restores them on
        // the way back.
        if (CurrentSceneName == "ToyToyScene" && LastSceneName == "Level_scene" )
        {
            LevelSceneObjects.Instance.SetAllActive(false);
            GameController.Instance.DisableCharacters(true);
            UIGameWindow window = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            window.SwitchChildWindow(string.Empty);
            window.HideHUD();
            UIMainController.Instance.GetWindow<UIBaseWindow>("AchievementUnlockedPopup").CloseWindow();
        }
        else if (CurrentSceneName == "Level_scene" && LastSceneName == "ToyToyScene") 
        {
            if(LevelSceneObjects.Instance != null )
               LevelSceneObjects.Instance.SetAllActive(true);

            HUDController.HideInventory();
            GameController.Instance.EnableCharacters(true);
            UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").ShowDefaultPanel();
        }

        if (OnSceneStartLoad != null)
            OnSceneStartLoad(LastSceneName, CurrentSceneName);

        AsyncOperation async;
        // Three cases. ToyToyScene is added on top of the current scene. Going from ToyToyScene to
        // Level_scene only unloads the additive scene, because Level_scene is still loaded. Any
        // other target replaces all loaded scenes. For example, Level_scene to ToyToyScene and
        // back never reloads Level_scene.
        if (CurrentSceneName == "ToyToyScene")
        {
            async = SceneManager.LoadSceneAsync(CurrentSceneName, LoadSceneMode.Additive);
        }
        else if (LastSceneName == "ToyToyScene" && CurrentSceneName == "Level_scene")
        {
            async = SceneManager.UnloadSceneAsync("ToyToyScene");
        }
        else
        {
            async = SceneManager.LoadSceneAsync(CurrentSceneName);
        }

        // Location music starts before the operation finishes.
        if (CurrentSceneName == "Level_scene")
        {
            AudioManager.Instance.PlayLocationMusic();
        }
        // Polls once per frame; OnSceneWasLoaded fires only after the operation is done.
        while (!async.isDone)
        {
            yield return null;
        }

        if (CurrentSceneName == "Level_scene")
        {
            // Tracked on every completed transition into Level_scene, including returns from
            // ToyToyScene.
            RanchoBlastAnalyticsController.Instance.TrackTutorialSequenceEvent(3);
        }

        if (OnSceneWasLoaded != null)
            OnSceneWasLoaded(LastSceneName, CurrentSceneName);
    }

    private void LoadInitialBundles()
    {
        if (ResourceManager.GetGeneralSettings().DebugBundleLoading)
        {
            Debug.Log("Start load initial bundles");
        }

        _initialBundlesLoader.LoadInitialBundles(OnInitialAssetsStartLoadCallback, OnInitialAssetsLoadCallback);
    }

    private void OnGameServerLoginStartLoading()
    {
        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.LogFormat("SceneLoader::OnGameServerLoginStartLoading() _waitingForLogin:{0}",
                            _waitingForLogin);
        }

        if (!_waitingForLogin)
        {
            return;
        }
        
        _waitingForLogin = false;
        // After a delay of 2, both Facebook handlers are detached so that later logins no longer
        // touch the start screen. The friends list is fetched only for a logged-in session before
        // entering the game.
        this.After(2, () =>
        {
            FacebookActions.OnFbLogin -= FbAlreadyLoginCallBack;
            FacebookActions.OnFbLogin -= FbLoginCallBack;
            
            if (FacebookActions.IsFacebookLoggedIn())
            {
                FacebookActions.FacebookGetFriendsList();
            }
            
            EnterGame();
        });
    }

    private void OnInitialAssetsStartLoadCallback()
    {
        UIMainController.Instance.GetWindow<UISceneLoadingScreen>("SceneLoadingScreen")
                        .ChangeLoadingMode(UISceneLoadingScreen.LoadingMode.Resources);
    }

    /// <summary>
    /// On success, restores Default mode and loads Level_scene. A false result leaves the screen in
    /// Resources mode and starts no scene.
    /// </summary>
    private void OnInitialAssetsLoadCallback(bool result)
    {
        if (result)
        {
            UIMainController.Instance.GetWindow<UISceneLoadingScreen>("SceneLoadingScreen")
                            .ChangeLoadingMode(UISceneLoadingScreen.LoadingMode.Default);
            LoadGarden();
        }
    }

    private void OnBlastAssetsStartLoadCallback()
    {
        UIMainController.Instance.GetWindow<UISceneLoadingScreen>("SceneLoadingScreen")
                        .ChangeLoadingMode(UISceneLoadingScreen.LoadingMode.Resources);
    }

    private void OnBlastAssetsLoadedCallback(bool result)
    {
        if (result)
        {
            UIMainController.Instance.GetWindow<UISceneLoadingScreen>("SceneLoadingScreen")
                            .ChangeLoadingMode(UISceneLoadingScreen.LoadingMode.Default);
        }
    }

    private void FbLoginCallBack(bool succes)
    {
        StartGame(true);
    }

    private void FBLoginCallbackWebGL(bool succes)
    {
        StartGame(false);
    }

    private void FbAlreadyLoginCallBack(bool success)
    {
        if (success)
        {
            // Hides the Facebook button whenever a successful login is reported while this handler
            // is subscribed.
            FacebookButton.SetActive(false);
        }
    }

    private void HideButtons()
    {
        CheatButtons.SetActive(false);
        StartButton.SetActive(false);
        FacebookButton.SetActive(false);
        GameName.SetActive(false);
    }

    /// <summary>
    /// The cheat, start and Facebook buttons stay visible but become non-interactable; only
    /// GameName is hidden.
    /// </summary>
    private void DisableButtons()
    {
        foreach (var button in CheatButtons.GetComponentsInChildren<UnityEngine.UI.Button>())
        {
            button.interactable = false;
        }

        StartButton.GetComponent<UnityEngine.UI.Button>().interactable = false;
        FacebookButton.GetComponent<UnityEngine.UI.Button>().interactable = false;
        GameName.SetActive(false);
    }

    public void HideFacebookButton()
    {
        FacebookButton.SetActive(false);
    }

    public void ShowFacebookButton()
    {
        FacebookButton.SetActive(true);
    }

    private string GetLoadingScreenNameByScene(string sceneName)
    {
        // ToyToyScene has its own loading screen; every other scene name uses the regular one.
        return (sceneName == "ToyToyScene")
                            ? "SceneLoadingScreenBlast"
                            : "SceneLoadingScreen";
    }

    private void ShowLoadingScreen(bool hint = false)
    {
        UISceneLoadingScreen window = UIMainController.Instance.GetWindow<UISceneLoadingScreen>(GetLoadingScreenNameByScene(CurrentSceneName));
        // Opens the screen only if it is not already fully open. A hint is shown only when the
        // screen is opened here, so an already-open screen keeps its current text.
        if (!window.IsWindowCompletelyOpen())
        {
            window.OpenWindow();
            if (hint)
            {
                window.ShowRandomHintText();
            }
        }
    }
    public void CloseLoadingScreenAfterDelay(string lsName, float delay = 1.7f)
    {
        UISceneLoadingScreen sceneLoadingScreen = UIMainController.Instance.GetWindow<UISceneLoadingScreen>(lsName);
        // Returns without scheduling anything if no window is registered under lsName.
        if (!sceneLoadingScreen) return;
        // Scheduled through GameController after the delay (1.7 by default). The screen plays its
        // close animation, and its mode is reset to Default for the next load.
        GameController.Instance.After(delay, () =>
        {
            sceneLoadingScreen.PlayCloseAnimation();
            sceneLoadingScreen.ChangeLoadingMode(UISceneLoadingScreen.LoadingMode.Default);
        });
    }

}
