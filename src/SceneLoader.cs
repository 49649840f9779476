/*
 * Drives startup: it shows the loading screen, starts Facebook init, the version check and initial
 * bundle download, preloads the garden scene, then logs in. TryContinueToGame is called as several
 * of these steps finish and proceeds only when none of them is still pending. Later scene changes
 * go through Load, which opens the loading screen and waits for its open animation before
 * switching. The private flags are the state shared by callbacks, Update and coroutines.
 * OnSceneChanged reports the previous and new scene names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;

public class SceneLoader : MonoSingleton<SceneLoader>
{
    public event Action<string, string> OnSceneChanged;

    /// <summary>
    /// Set while a Load is pending, so overlapping Load calls are ignored until the scene switch
    /// begins.
    /// </summary>
    private bool _loadingQueue;
    public string LastSceneName;
    public string CurrentSceneName;
    /// <summary>
    /// Non-null while the garden preload runs; TryContinueToGame waits until it is cleared.
    /// </summary>
    private AsyncOperation _loadGardenSceneAsyncOperation;
    private bool _waitingForLogin;
    /// <summary>
    /// Time.time deadline after which Update ends the login wait even without a server reply.
    /// </summary>
    private float _loginEndTime;
    private bool _waitingForFBLogin;
    /// <summary>
    /// Set before Facebook init starts and cleared by OnFacebookInit; it blocks both repeated
    /// StartGame calls and TryContinueToGame.
    /// </summary>
    private bool _waitingForFBInit;
    private float _startTime;
    private float _nextLoginTime;

    private InitialBundlesLoader _initialBundlesLoader = new InitialBundlesLoader();
    
    protected override void Init()
    {
        WebGLUtils.RemoveBackground();
        _startTime = Time.realtimeSinceStartup;
        LastSceneName = "GameStart";
        CurrentSceneName = "GameStart";
        // Keeps this loader and its coroutines alive across the scene loads it triggers.
        DontDestroyOnLoad(this);
        ShowLoadingScreen();
        AppUtils.EnableScreenSleep(false);

        StartCoroutine(TempCoroutine());
    }

    /// <summary>
    /// Waits until the end of the first frame, then starts Facebook init, the bundle chain and the
    /// garden preload, all running side by side.
    /// </summary>
    private IEnumerator TempCoroutine()
    {
        yield return new WaitForEndOfFrame();
        
        _waitingForFBInit = true;
        MonoSingleton<SocialController>.Instance.FriendsPlatform.InitFbSdk(OnFacebookInit);
        
        LoadBundleList();
        LoadGardenSceneAsync();
    }

    private void Update()
    {
        // While the flag is set and the SDK reports initialized, InitFbSdk is called again each
        // frame until OnFacebookInit clears the flag.
        if (_waitingForFBInit && FB.IsInitialized)
        {
            MonoSingleton<SocialController>.Instance.FriendsPlatform.InitFbSdk(OnFacebookInit);
        }
        
        // A passed deadline or a visible saves resolver window ends the login wait.
        // OnFirstLoginTry returns at once when no wait is active, so calling it every frame is
        // harmless.
        if ((_waitingForLogin && Time.time > _loginEndTime) || IsResolvePopupActive())
        {
            OnFirstLoginTry();
        }
    }

    /// <summary>
    /// The guard makes StartGame run once even if the init callback fires repeatedly.
    /// </summary>
    private void OnFacebookInit()
    {
        if (!_waitingForFBInit)
            return;
        
        _waitingForFBInit = false;
        StartGame();
    }

    public void LoadGarden()
    {
        Load("GardenScene");
    }

    public void TryStartMatch3()
    {
        //show UIHUD
        var gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        if (gameWindow != null)
            gameWindow.ShowHUD();

        // Play proceeds when hearts remain or a heart cannot be taken. Otherwise the more-lives
        // popup opens and retries if accepted while GameUI still exists.
        if (MonoSingleton<GameController>.Instance.GetHearts() > 0 || !MonoSingleton<GameController>.Instance.CanSubstractHeart())
        {
            // Saves before leaving. Location bundles are unloaded through actionBeforeLoad, right
            // before the scene switch.
            MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.SaveAll();
            if (FadeManager.Instance != null) FadeManager.Instance.Fade(true, 0.6f);
            Load("Match3Scene", MonoSingleton<GameController>.Instance.Locations.UnloadAllLocationBundles);            
        }
        else
        {
            var moreLives = UIMainController.Instance.GetWindow<UIMoreLivesPopUp>("GetMoreLives");
            moreLives.OpenPopup((result) =>
            {
                if (UIMainController.Instance.HasWindow("GameUI") && result.CallbackType == PopupCallbackType.Accepted)
                {
                    TryStartMatch3();
                }
            });
        }
    }

    public void StartFacebook()
    {
        if (ResourceManager.GetGeneralSettings().DebugMode) Debug.LogWarning("Play FB button pressed");
        _waitingForFBLogin = true;
        // Unsubscribed in OnFirstLoginTry, so the handler fires for one login attempt only.
        MonoSingleton<SocialController>.Instance.FriendsPlatform.OnFbLogin += FbLoginCallBack;
        MonoSingleton<SocialController>.Instance.FriendsPlatform.LoginToFbWithInternetChecking(FacebookSocialPlatform.FbLoginRewardedType.None);
    }

    public void StartGame()
    {
        if (ResourceManager.GetGeneralSettings().DebugMode) Debug.LogWarning("Play button pressed");
        Debug.Log("Not waiting for fb login");
        StartGame(false);
    }

    public float GetBundlesLoadingProgressValue()
    {
        return _initialBundlesLoader.GetProgressValue();
    }

    /// <summary>
    /// Subscribed only at the end of TryContinueToGame. Leaving GameStart unloads it, and entering
    /// Match3Scene closes the loading screen.
    /// </summary>
    private void SceneManagerOnActiveSceneChanged(Scene scene, Scene scene1)
    {
        WebGLUtils.AppFocus();
        LastSceneName = CurrentSceneName;
        CurrentSceneName = scene1.name;
        EventHelper.SafeCall(OnSceneChanged, LastSceneName, CurrentSceneName);
        if ("GameStart".Equals(scene.name))
        {
            SceneManager.UnloadSceneAsync("GameStart");
        }

        if ("Match3Scene".Equals(scene1.name))
        {
            UIMainController.Instance.GetWindow("SceneLoadingScreen").CloseWindow();
        }
    }

    /// <summary>
    /// Ignored while another load is pending. With a loading screen window, it opens the window and
    /// defers the switch to LoadAfterAnimation. Without UIMainController or that window, it clears
    /// the flag and loads synchronously.
    /// </summary>
    public void Load(string name, Action actionBeforeLoad = null)
    {
        if (_loadingQueue)
        {
            return;
        }

        _loadingQueue = true;

        if (UIMainController.HasInstance())
        {
            var blackScreen = UIMainController.Instance.GetWindow("SceneLoadingScreen");
            if (blackScreen != null)
            {
                blackScreen.OpenWindow();
                StartCoroutine(LoadAfterAnimation(name,

                    () => blackScreen.IsWindowCompletelyOpen() == false,

                    actionBeforeLoad));
                return;
            }
        }

        _loadingQueue = false;
        EventHelper.SafeCall(actionBeforeLoad);
        SceneManager.LoadScene(name);
    }

    private IEnumerator LoadGardenAsync(string name, Action callback = null)
    {
        yield return new WaitForEndOfFrame();
        _loadGardenSceneAsyncOperation = SceneManager.LoadSceneAsync(name);
        // With activation held, Unity stops the reported progress at 0.9, so reaching 0.9 means
        // loading is done apart from activation.
        _loadGardenSceneAsyncOperation.allowSceneActivation = false;
        while (!Mathf.Approximately(_loadGardenSceneAsyncOperation.progress, 0.9f))
        {
            yield return null;
        }
        _loadGardenSceneAsyncOperation.allowSceneActivation = true;
        while (!_loadGardenSceneAsyncOperation.isDone)
        {
            yield return null;
        }
        // Clearing the operation is what lets TryContinueToGame pass its garden check. The
        // callback is TryContinueToGame itself.
        _loadGardenSceneAsyncOperation = null;
        callback?.Invoke();
    }

    private void FbLoginCallBack(bool succes)
    {
        _waitingForFBLogin = false;
        // Requires a logged-in state. If the user is not logged in, StartGame returns early and
        // the game waits for another attempt.
        StartGame(true);
    }

    private void FBLoginCallbackWebGL(bool succes)
    {
        // Same as FbLoginCallBack, but continues whether or not the Facebook login succeeded.
        _waitingForFBLogin = false;
        StartGame(false);
    }

    private void StartGame(bool fbLoginRequired)
    {
        // With the flag set but no Facebook session, no server login is tried and _waitingForLogin
        // stays unchanged.
        if (fbLoginRequired && !MonoSingleton<SocialController>.Instance.FriendsPlatform.IsLoggedIn())
        {
            Debug.Log("Problem with FB Login");
            return;
        }

        HideButtons();

        _waitingForLogin = true;
        // OnFirstLoginTry then runs on the server reply or after 2.3 seconds, whichever comes
        // first. The flag guard keeps it to a single run.
        _loginEndTime = Time.time + 2.3f;
        Debug.Log("try login " + (!MonoSingleton<SocialController>.Instance.FriendsPlatform.IsLoggedIn() ? string.Empty : "with social account"));

        GameServer.Instance.TryLogin(OnFirstLoginTry);

        MonoSingleton<AnalyticsController>.Instance.TrackGameStarted();
    }

    private void OnFirstLoginTry()
    {
        // Runs once per login wait. It unsubscribes both Facebook handlers, loads friends when
        // logged in, then tries to continue.
        if (!_waitingForLogin)
            return;
        
        _waitingForLogin = false;

        MonoSingleton<SocialController>.Instance.FriendsPlatform.OnFbLogin -= FbLoginCallBack;
        MonoSingleton<SocialController>.Instance.FriendsPlatform.OnFbLogin -= FBLoginCallbackWebGL;
        if (MonoSingleton<SocialController>.Instance.FriendsPlatform.IsLoggedIn())
        {
            MonoSingleton<SocialController>.Instance.FriendsPlatform.LoadFriends();
            MonoSingleton<SocialController>.Instance.FriendsPlatform.FBCheckInvitee();
        }

        TryContinueToGame();
        if (MonoSingleton<AnalyticsController>.HasInstance)
        {
            MonoSingleton<AnalyticsController>.Instance.TrackGameEnter();
        }
    }

    private void LoadBundleList()
    {
        // Chained as version check, then bundle list, then the initial bundle download.
        Assets.Scripts.Server.Server.Instance.CheckVersion(
            () =>
            {
                Assets.Scripts.Server.Server.Instance.GetBundleList(() => { StartCoroutine(LoadInitialBundles()); });
            });
    }

    private IEnumerator LoadInitialBundles()
    {
        // Polls each frame until Unity's Caching system is ready, before any bundle is requested.
        while (Caching.ready == false)
        {
            yield return null;
        }

        if (ResourceManager.GetGeneralSettings().DebugMode) Debug.LogWarning("Start load initial bundles");
        
        _initialBundlesLoader.LoadInitialBundles(OnInitialAssetsStartLoadCallback, OnInitialAssetsLoadCallback);
    }

    /// <summary>
    /// Each guard is a startup step still pending; the method returns until all are done, and
    /// GameStarted stops a second run.
    /// </summary>
    private void TryContinueToGame()
    {
        if (_waitingForFBInit) 
            return;
        
        if (_waitingForFBLogin)
            return;

        if (_waitingForLogin)
            return;

        if (!_initialBundlesLoader.IsBundlesLoaded)
            return;
        
        if (_loadGardenSceneAsyncOperation != null)
            return;

        if (MonoSingleton<GameController>.Instance.GameStarted)
            return;

        var resultTime = Time.realtimeSinceStartup - _startTime;
        // Logs the startup time at error level. For example, a start at 1.2 s and a current time
        // of 6.0 s logs 4.8.
        Debug.LogErrorFormat("loadTime={0}", resultTime);

        LastSceneName = CurrentSceneName;
        // The garden scene was already activated by the preload, so the names are set here by hand
        // instead of through the scene-change handler.
        CurrentSceneName = "GardenScene";
        MonoSingleton<GameController>.Instance.FullReset();
        EventHelper.SafeCall(OnSceneChanged, LastSceneName, CurrentSceneName);
        SceneManager.activeSceneChanged += SceneManagerOnActiveSceneChanged;
    }

    private void LoadGardenSceneAsync()
    {
        StartCoroutine(LoadGardenAsync("GardenScene", TryContinueToGame));
    }

    private bool IsResolvePopupActive()
    {
        var window = UIMainController.Instance.GetWindow("SavesResolverWindow");
        return window.IsWindowVisible();
    }
    
    private void OnInitialAssetsStartLoadCallback()
    {
        if (ResourceManager.GetGeneralSettings().DebugMode) Debug.LogWarning("Initial bundles - show loading screen");

        var loadingScreen = UIMainController.Instance.GetWindow<UISceneLoadingScreen>("SceneLoadingScreen");
        loadingScreen.ChangeLoadingMode(UISceneLoadingScreen.LoadingMode.Resources);
    }
    
    /// <summary>
    /// A failed load leaves the loading screen in resources mode and does not continue. On success,
    /// a first-time player with no local saves and no past login gets a second login with a 7.5
    /// second deadline.
    /// </summary>
    private void OnInitialAssetsLoadCallback(bool result)
    {
        if (ResourceManager.GetGeneralSettings().DebugMode) Debug.LogWarningFormat("Initial bundles loaded (result: {0})", result);
        if (result)
        {
            UIMainController.Instance.GetWindow<UISceneLoadingScreen>("SceneLoadingScreen")
                .ChangeLoadingMode(UISceneLoadingScreen.LoadingMode.Default);

            if (GlobalStorageController.Instance.LocalStorage.GetLocalSaves() == null && !GameServer.Instance.IsEverLogged())
            {
                Debug.LogError("Try second login !");
                _waitingForLogin = true;
                _loginEndTime = Time.time + 7.5f;
                GameServer.Instance.TryLogin(OnFirstLoginTry);
            }
            else
            { 
                TryContinueToGame();               
            }

            UIMainController.Instance.OnAssetsBundleLoaded();
        }
    }

    private void HideButtons()
    {
    }

    /// <summary>
    /// Polls each frame and clears the queue flag just before loading, so a new Load is accepted
    /// from then on.
    /// </summary>
    private IEnumerator LoadAfterAnimation(string name, Func<bool> isAnimationPlaying, Action actionBeforeLoad = null)
    {
        while (isAnimationPlaying())
            yield return null;

        _loadingQueue = false;
        if (ResourceManager.GetGeneralSettings().DebugMode) Debug.Log(_loadingQueue);
        EventHelper.SafeCall(actionBeforeLoad);
        SceneManager.LoadScene(name);
    }

    private void ShowLoadingScreen()
    {
        var uiSceneLoadingScreen = UIMainController.Instance.GetWindow<UISceneLoadingScreen>("SceneLoadingScreen");
        if (uiSceneLoadingScreen != null)
        {
            uiSceneLoadingScreen.OpenWindow();
            // Opens the window and skips its open animation, so the screen is covered from the
            // first frame.
            uiSceneLoadingScreen.ShowWindowImmediately();
            uiSceneLoadingScreen.ShowRandomHintText();
        }
    }
}
