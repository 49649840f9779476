/*
 * Holds the interface's windows by nameId. Windows get here through LoadWindowByPrefab (which
 * UIBaseWindow and UIScenePreloader use to spawn them) or AddWindow, and leave through
 * RemoveWindow, which destroys them (a scene's preloader removes its windows as the scene goes).
 * NotifyActiveWindows hands a UI event to every registered window that is active.
 *
 * The window queue is the order in which visible windows were opened: a window joins it when it
 * starts opening and leaves when it is closed, so the window under the top one becomes the top
 * again when that one closes. The escape (Android back) button goes to the top window's
 * TryCloseWindowByEscapeButton, unless BlockEscapeButton is set or the top window is still
 * animating; with no window open it asks to quit the game.
 *
 * Popups of a window with dontSpawnChildsOnLoad are kept as not-spawned prefabs together with the
 * window to spawn them in: OnAssetsBundleLoaded spawns them all, and GetWindow spawns one on
 * demand when asked for its nameId before that.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIMainController : MonoSingleton<UIMainController>
{
    private class NotSpawnedPrefab
    {
        public UIBaseWindow prefab;
        public UIBaseWindow parent;
    }

    public UIWindowAnimationController animationController;

    public Transform windowsRoot;

    public Transform poolContainer;

    [SerializeField]
    private Camera _uiCamera;

    [SerializeField]
    private Canvas _uiCanvas;

    private readonly Dictionary<string, UIBaseWindow> _windows = new Dictionary<string, UIBaseWindow>();

    private readonly List<UIBaseWindow> _windowsQueue = new List<UIBaseWindow>();

    private readonly List<NotSpawnedPrefab> _notSpawnedPrefabs = new List<NotSpawnedPrefab>();

    public bool BlockEscapeButton { get; set; }

    public static new bool HasInstance()
    {
        return _instance != null;
    }

    protected override void Init()
    {
        if (windowsRoot == null)
        {
            windowsRoot = transform;
        }

        if (poolContainer == null)
        {
            poolContainer = new GameObject("PoolContainer").transform;
            poolContainer.SetParent(transform, false);
        }

        if (animationController == null)
        {
            animationController = GetComponent<UIWindowAnimationController>();
            if (animationController == null)
            {
                animationController = gameObject.AddComponent<UIWindowAnimationController>();
            }
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnEscapeButton();
        }
    }

    // Windows

    public UIBaseWindow LoadWindowByPrefab(UIBaseWindow prefab, Transform parent = null)
    {
        if (prefab == null)
        {
            Debug.LogError("UIMainController: window prefab is missing");
            return null;
        }

        UIBaseWindow variant = prefab.GetThematicVariantPrefab();
        if (variant != null)
        {
            prefab = variant;
        }

        UIBaseWindow window = Instantiate(prefab, parent != null ? parent : windowsRoot, false);
        window.name = prefab.name;
        AddWindow(window);
        return window;
    }

    public void AddWindow(UIBaseWindow window)
    {
        if (window == null)
        {
            return;
        }

        if (string.IsNullOrEmpty(window.nameId))
        {
            Debug.LogError("UIMainController: window without nameId " + window.name);
            return;
        }

        _windows[window.nameId] = window;
    }

    public void RemoveWindow(UIBaseWindow window)
    {
        if ((object)window == null)
        {
            return;
        }

        UIBaseWindow registered;
        if (window.nameId != null && _windows.TryGetValue(window.nameId, out registered)
            && (object)registered == (object)window)
        {
            _windows.Remove(window.nameId);
        }

        _windowsQueue.Remove(window);
        Destroy(window.gameObject);
    }

    public bool HasWindow(string nameId)
    {
        return FindWindow(nameId) != null || FindNotSpawnedPrefab(nameId) != null;
    }

    public UIBaseWindow GetWindow(string nameId)
    {
        UIBaseWindow window = FindWindow(nameId);
        if (window == null)
        {
            NotSpawnedPrefab notSpawned = FindNotSpawnedPrefab(nameId);
            if (notSpawned != null)
            {
                window = SpawnNotSpawnedPrefab(notSpawned);
            }
        }

        if (window == null)
        {
            Debug.LogWarning("UIMainController: no window " + nameId);
        }

        return window;
    }

    public T GetWindow<T>(string key) where T : UIBaseWindow
    {
        return GetWindow(key) as T;
    }

    public T GetWindow<T>(UIWindowType windowType) where T : UIBaseWindow
    {
        return GetWindow<T>(windowType.ToString());
    }

    private UIBaseWindow FindWindow(string nameId)
    {
        UIBaseWindow window;
        if (nameId == null || !_windows.TryGetValue(nameId, out window))
        {
            return null;
        }

        if (window == null)
        {
            // destroyed without being removed
            _windows.Remove(nameId);
            return null;
        }

        return window;
    }

    // Events

    public void NotifyActiveWindows(UIEventsArgs args)
    {
        UIBaseWindow[] windows = _windows.Values.ToArray();
        for (int i = 0; i < windows.Length; i++)
        {
            UIBaseWindow window = windows[i];
            if (window != null && window.gameObject.activeInHierarchy)
            {
                window.ReceiveUIEvents(args);
            }
        }
    }

    public void NotifySelectFriend()
    {
        NotifyActiveWindows(new UIEventsArgs { eventType = UIEventType.SelectFriend });
    }

    // Window queue and escape button

    public void AddWindowToQueue(UIBaseWindow window)
    {
        if (window != null && !_windowsQueue.Contains(window))
        {
            _windowsQueue.Add(window);
        }
    }

    public void RemoveWindowFromQueue(UIBaseWindow window)
    {
        _windowsQueue.Remove(window);
    }

    private void OnEscapeButton()
    {
        if (BlockEscapeButton)
        {
            return;
        }

        _windowsQueue.RemoveAll(x => x == null);
        UIBaseWindow top = _windowsQueue.LastOrDefault(x => x.IsWindowVisible());
        if (top == null)
        {
            ShowQuitGameWindow();
            return;
        }

        if (top.IsWindowCompletelyOpen())
        {
            top.TryCloseWindowByEscapeButton();
        }
    }

    public void ShowQuitGameWindow()
    {
        UIPopupWindow quitPopup = GetWindow<UIPopupWindow>(UIConstants.WINDOW_QUIT_GAME);
        if (quitPopup == null || quitPopup.IsWindowVisible())
        {
            return;
        }

        quitPopup.OpenPopup(x => { });
    }

    // Popups spawned later

    public void AddNotSpawnedPrefab(UIBaseWindow prefab, UIBaseWindow parent)
    {
        if (prefab == null)
        {
            return;
        }

        _notSpawnedPrefabs.Add(new NotSpawnedPrefab { prefab = prefab, parent = parent });
    }

    public void RemoveNotSpawnedPrefab(UIBaseWindow prefab)
    {
        _notSpawnedPrefabs.RemoveAll(x => x.prefab == prefab);
    }

    public void OnAssetsBundleLoaded()
    {
        NotSpawnedPrefab[] pending = _notSpawnedPrefabs.ToArray();
        for (int i = 0; i < pending.Length; i++)
        {
            SpawnNotSpawnedPrefab(pending[i]);
        }
    }

    private NotSpawnedPrefab FindNotSpawnedPrefab(string nameId)
    {
        _notSpawnedPrefabs.RemoveAll(x => x.prefab == null || x.parent == null);
        return _notSpawnedPrefabs.FirstOrDefault(x => x.prefab.nameId == nameId);
    }

    private UIBaseWindow SpawnNotSpawnedPrefab(NotSpawnedPrefab notSpawned)
    {
        _notSpawnedPrefabs.Remove(notSpawned);
        if (notSpawned.prefab == null || notSpawned.parent == null)
        {
            return null;
        }

        UIBaseWindow popup = notSpawned.parent.AddChildPopup(notSpawned.prefab);
        if (popup != null)
        {
            popup.ParentWindow = notSpawned.parent;
        }

        return popup;
    }

    // Camera and canvas

    public Canvas GetUICanvas()
    {
        if (_uiCanvas == null)
        {
            _uiCanvas = GetComponent<Canvas>();
        }

        return _uiCanvas;
    }

    public Camera GetUICamera()
    {
        if (_uiCamera == null && GetUICanvas() != null)
        {
            _uiCamera = GetUICanvas().worldCamera;
        }

        return _uiCamera;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        _windows.Clear();
        _windowsQueue.Clear();
        _notSpawnedPrefabs.Clear();
    }
}
