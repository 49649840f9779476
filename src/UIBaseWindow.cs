/*
 * Base class for UI windows that form a tree: each window collects child windows from a container,
 * spawns or registers popups, and sets their ParentWindow. Opening and closing go through the
 * UIMainController animation controller when there is one; otherwise they toggle the GameObject
 * and state directly. Opening freezes the main camera and closing unfreezes it. Every state change
 * goes through SwitchState, which keeps the window in the controller's escape queue while it is
 * opening or open, unless escape is prevented, and notifies the window and its parent. Awake runs
 * CreateWindow, which preloads children before applying the serialized initial state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public abstract class UIBaseWindow : MonoBehaviour
{
    /// <summary>
    /// Pairs a skin name with the object shown for it; UIStartScreenWindow activates the entry
    /// whose name matches.
    /// </summary>
    [Serializable]
    public struct SkinObject
    {
        public string name;
        public GameObject gObj;
    }

    /// <summary>
    /// The two animation states are transitional. IsWindowVisible counts OpenAnimation as visible
    /// but not CloseAnimation.
    /// </summary>
    public enum WindowState
    {
        Open,
        Closed,
        CloseAnimation,
        OpenAnimation
    }

    public string nameId;

    public bool dontSpawnChildsOnLoad;

    /// <summary>
    /// Its serialized value at Awake decides whether CreateWindow opens or hides the window.
    /// </summary>
    public WindowState CurrentState;

    /// <summary>
    /// Set by the parent when it collects or spawns this window. SwitchAndGetWindow uses it to
    /// switch between siblings.
    /// </summary>
    public UIBaseWindow ParentWindow;

    public RectTransform ContainerForChilds;
    public RectTransform ContainerForPopups;

    /// <summary>
    /// windowsToPreload are instantiated into ContainerForChilds at Awake. popupsToPreload are
    /// either spawned or only registered, depending on dontSpawnChildsOnLoad.
    /// </summary>
    public UIBaseWindow[] windowsToPreload;
    public UIBaseWindow[] popupsToPreload;

    public UIBaseWindowAnimation windowAnimation;

    [SerializeField]
    private UIBaseWindowStyle[] _styles;

    /// <summary>
    /// When set, the window never enters the escape queue. _blockWindowEscape instead leaves it
    /// queued but makes TryCloseWindowByEscapeButton do nothing.
    /// </summary>
    [SerializeField]
    private bool _preventWindowEscape;

    [SerializeField]
    protected bool _blockWindowEscape;

    [SerializeField]
    private UISpriteLoader[] _spritesToPreload;

    [SerializeField]
    private UIThematicWindowVariants _thematicVariants;

    /// <summary>
    /// Keyed by nameId; adding a second child with the same nameId throws.
    /// </summary>
    private Dictionary<string, UIBaseWindow> _childWindows;
    private List<UIBaseWindow> _childPopups;

    /// <summary>
    /// The collections are created here so they exist before Awake runs CreateWindow.
    /// </summary>
    protected UIBaseWindow()
    {
        this._childWindows = new Dictionary<string, UIBaseWindow>();
        this._childPopups = new List<UIBaseWindow>();
    }

    private void Awake()
    {
        this.CreateWindow();
    }

    public UIBaseWindow GetThematicVariantPrefab()
    {
        // Returns null when no variant matches the current thematic skin name.
        return this._thematicVariants.GetThematicPrefab();
    }

    public void ApplyStyles()
    {
        for(int i = 0; i < _styles.Length; i++)
        {
            _styles[i].ApplyStyle();
        }
    }

    public UIBaseWindow SwitchAndGetWindow(string nameId)
    {
        // A window with a parent asks the parent to switch, so siblings are swapped; a root window
        // switches its own children. For example, child Shop calling SwitchWindow("Map") closes
        // Shop and opens Map under the same parent.
        var parentWnd = ParentWindow ?? this;

        return parentWnd.SwitchAndGetChildWindow(nameId);
    }

    public void SwitchWindow(string nameId)
    {
        SwitchAndGetWindow(nameId);
    }

    public UIBaseWindow SwitchAndGetChildWindow(string nameId)
    {
        UIBaseWindow w = null;

        // Every non-matching child is closed, even ones already closed. If no key matches, all
        // children end up closed and null is returned.
        foreach(KeyValuePair<string, UIBaseWindow> pair in this._childWindows)
        {
            UIBaseWindow wnd = pair.Value;
            if (nameId.Equals(pair.Key))
            {
                w = wnd;
            }
            else
            {
                wnd.CloseWindow();
            }
        }

        // Opening comes after the loop, so the camera freeze set by OpenWindow is not undone by
        // the CloseWindow calls on siblings.
        if (w != null)
        {
            w.OpenWindow();
        }

        return w;
    }

    public void SwitchChildWindow(string nameId)
    {
        SwitchAndGetChildWindow(nameId);
    }

    // Public

    // Open base window. Spawned popups will be located under this window
    public virtual void OpenWindow()
    {
        // With an animation controller, activation, state changes and styles are left to it;
        // otherwise the window becomes Open at once.
        if (UIMainController.Instance.animationController != null)
        {
            UIMainController.Instance.animationController.PlayOpenAnimation(this);
        }
        else
        {
            this.gameObject.SetActive(true);
            this.SwitchState(WindowState.Open);
            this.ApplyStyles();
        }
        if (GameController.HasInstance)
        {
            CameraController cameraController = GameController.Instance.GetMainCamera();
            if (cameraController != null)
            {
                cameraController.IsFreezed = true;
            }
        }
    }

    /// <summary>
    /// This overload does nothing here and does not call OpenWindow; subclasses supply its
    /// behaviour.
    /// </summary>
    public virtual void OpenWindow(object paramsData)
    {
        
    }

    public virtual void CloseWindow()
    {
        if (UIMainController.Instance.animationController != null)
        {
            UIMainController.Instance.animationController.PlayCloseAnimation(this);
        }
        else
        {
            this.HideWindowImmediately();
        }
        // The camera is unfrozen on every close, even while other windows remain open.
        CameraController cameraController = GameController.HasInstance ? GameController.Instance.GetMainCamera() : null;
        if (cameraController != null)
        {
            cameraController.IsFreezed = false;
        }
    }

    public virtual void TryCloseWindowByEscapeButton()
    {
        if (_blockWindowEscape)
            return;

        CloseWindow();
    }

    /// <summary>
    /// The animation controller is told first, then the object is deactivated and set to Closed,
    /// which also removes it from the escape queue unless escape is prevented.
    /// </summary>
    public virtual void HideWindowImmediately()
    {
        if (UIMainController.Instance.animationController != null)
        {
            UIMainController.Instance.animationController.HideImmediately(this);
        }
        this.gameObject.SetActive(false);
        this.SwitchState(WindowState.Closed);
    }

    public virtual void ShowWindowImmediately()
    {
        if (UIMainController.Instance.animationController != null)
        {
            UIMainController.Instance.animationController.ShowImmediately(this);
        }
        this.gameObject.SetActive(true);
        this.SwitchState(WindowState.Open);
        if (!this._preventWindowEscape)
        {
            UIMainController.Instance.AddWindowToQueue(this);
        }
    }

    public bool IsWindowCompletelyOpen()
    {
        return this.CurrentState == WindowState.Open;
    }

    public bool IsWindowCompletelyClosed()
    {
        return this.CurrentState == WindowState.Closed;
    }

    public virtual bool IsWindowVisible()
    {
        // A window counts as visible from the start of its opening animation, but not while it is
        // closing.
        return this.CurrentState == WindowState.OpenAnimation//begin of animation
            || this.CurrentState == WindowState.Open;
    }

    // Spawn popup window
    public UIBaseWindow AddChildPopup(UIBaseWindow prefab)
    {     
        // Returns null without spawning anything when there is no popup container.
        if(this.ContainerForPopups != null)
        {
            UIBaseWindow popup = UIMainController.Instance.LoadWindowByPrefab(prefab, this.ContainerForPopups);
            this._childPopups.Add(popup);
            popup.ParentWindow = this;
            return popup;
        }

        return null;
    }

    public void DestroyWindow()
    {
        // Children and popups are removed through the controller before this object is destroyed.
        // Unity defers Destroy to the end of the frame, so the code below still runs.
        foreach (UIBaseWindow window in this._childWindows.Values)
        {
            UIMainController.Instance.RemoveWindow(window);
        }

        foreach (UIBaseWindow popup in this._childPopups)
        {
            UIMainController.Instance.RemoveWindow(popup);
        }

        UnityEngine.Object.Destroy(this.gameObject);

        // Popups that were only registered, not spawned, have their registrations withdrawn.
        if (this.dontSpawnChildsOnLoad)
        {
            for (int i = 0; i < popupsToPreload.Length; i++)
            {
                UIMainController.Instance.RemoveNotSpawnedPrefab(popupsToPreload[i]);
            }
        }
    }

    public void SwitchState(WindowState state)
    {
        WindowState prevState = this.CurrentState;

        this.CurrentState = state;

        if(!_preventWindowEscape)
        {     
            // CloseAnimation leaves the queue unchanged; the window is removed only when it
            // reaches Closed.
            if(this.CurrentState == WindowState.OpenAnimation || this.CurrentState == WindowState.Open)
            {
                UIMainController.Instance.AddWindowToQueue(this);       
            }
        }

        if (!_preventWindowEscape && this.CurrentState == WindowState.Closed)
        {
            UIMainController.Instance.RemoveWindowFromQueue(this);
        }

        // The notifications fire only when the state actually differs from the previous one.
        this.OnStateSwitched(prevState, this.CurrentState);
    }

    public void PreventWindowEscape(bool value)
    {
        this._preventWindowEscape = value;
    }

    public void BlockWindowEscape(bool value)
    {
        this._blockWindowEscape = value;
    }

    public void BringToTheForeground()
    {
        // The last sibling is drawn on top of the others in the same parent.
        this.transform.SetAsLastSibling();
    }

    public virtual void ReceiveUIEvents(UIEventsArgs args)
    {

    }

    public virtual void OnWindowStateChanged()
    {

    }

    public virtual void OnChildWindowStateChanged(UIBaseWindow w)
    {

    }

    public bool IsAnyChildWindowOpened()
    {
        return _childWindows.Values.Any(x => x.IsWindowVisible()) || _childPopups.Any(x => x.IsWindowVisible());
    }

    public bool CheckAnyWindow(Predicate<UIBaseWindow> predicate)
    {
        return _childWindows.Values.Any(x => predicate(x)) || _childPopups.Any(x => predicate(x));
    }

    public bool IsAnyChildWindowOpenedWithoutFUE()
    {
        // Only popups are checked; any popup whose nameId is "GameFUE" is ignored.
        return _childPopups.Any(x => x.nameId != "GameFUE" && x.IsWindowVisible());
    }

    protected virtual void CreateWindow()
    {
        // Children are collected before the initial state is applied, so they exist when the
        // window opens or hides.
        this.PreloadChilds();
        // A serialized Open state opens the window; any other state hides it immediately.
        bool isOpened = this.CurrentState == WindowState.Open;
        if (isOpened)
        {
            this.OpenWindow();
        }
        else
        {
            this.HideWindowImmediately();
        }
        PreloadSprites();
    }

    public void PreloadSprites()
    {
        // Null entries are skipped.
        for (int i = 0; i < _spritesToPreload.Length; i++)
        {
            if (_spritesToPreload[i] != null)
                _spritesToPreload[i].LoadSprite();
        }
    }

    private void PreloadChilds()
    {
        if(this.ContainerForChilds != null)
        {
            foreach(UIBaseWindow prefab in this.windowsToPreload)
            {
                UIMainController.Instance.LoadWindowByPrefab(prefab, this.ContainerForChilds);
            }

            // Scans every child of the container, both objects already placed there and the
            // prefabs just loaded. Only children with a UIBaseWindow component are registered.
            int count = this.ContainerForChilds.gameObject.transform.childCount;

            for(int i = 0; i < count; i++)
            {
                Transform t = this.ContainerForChilds.gameObject.transform.GetChild(i);
                UIBaseWindow wnd = t.GetComponent<UIBaseWindow>();
                if(wnd != null)
                {
                    this._childWindows.Add(wnd.nameId, wnd);
                    wnd.ParentWindow = this;
                }
            }
        }

        if(this.ContainerForPopups != null)
        {
            if (!this.dontSpawnChildsOnLoad)
            {
                foreach (UIBaseWindow prefab in this.popupsToPreload)
                {
                    UIBaseWindow popup = UIMainController.Instance.LoadWindowByPrefab(prefab, this.ContainerForPopups);
                    this._childPopups.Add(popup);
                    popup.ParentWindow = this;
                }
            }
            else
            {
                // The prefabs are only registered with the controller, with this window as owner;
                // DestroyWindow withdraws them.
                foreach (UIBaseWindow prefab in this.popupsToPreload)
                {
                    UIMainController.Instance.AddNotSpawnedPrefab(prefab, this);
                }
            }
        }
    }

    private void OnStateSwitched(WindowState prevState, WindowState currentState)
    {
        // Setting the same state again triggers no callbacks.
        if(prevState == currentState)
        {
            return;
        }

        this.OnWindowStateChanged();
        
        if(this.ParentWindow != null)
        {
            this.ParentWindow.OnChildWindowStateChanged(this);
        }
    }
}
