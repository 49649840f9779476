/*
 * Window that hosts one tutorial prefab at a time. LoadFUE destroys any earlier prefab, loads
 * FUEPrefabs/{name} from Resources under fueObjectsRoot and opens it. The prefab then calls back
 * to place the portrait and the localized text box. Opening the window blocks the escape button
 * and closing it releases the block. Closing also tells the current prefab, and once the window
 * reaches the Closed state its canvas sorting override is turned off.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class UIGameFUEWindow : UIBaseWindow
{
    public Transform fueObjectsRoot;
    public RectTransform textPanel;
    public TMPro.TMP_Text textElement;
    public RectTransform aliceImage;
    public RectTransform aliceParentRect;
    [SerializeField] private Canvas _canvas;
    public FUEParams FUEParams { get; private set; }
    
    private UIFUEObject _currentFUEObj;
    private Dictionary<string, UIFUEObject> _fueObjects = new Dictionary<string, UIFUEObject>();

    public void LoadFUE(string stageName, FUEParams parameters = null)
    {
        // The cache is emptied first, so the lookup below always instantiates a fresh prefab.
        ClearFUEObjects();
        FUEParams = parameters;
        _currentFUEObj = GetFUEGO(stageName);
        _currentFUEObj.OnOpen(this);
    }

    /// <summary>
    /// stageName is not used; every loaded object is destroyed and the window closes.
    /// </summary>
    public void UnloadFUE(string stageName)
    {
        ClearFUEObjects();
        CloseWindow();
    }

    public void RefreshAlicePosition(AliceFUESide side)
    {
        switch (side) {
            case AliceFUESide.None:
                aliceParentRect.gameObject.SetActive(false);
                break;
            case AliceFUESide.Right:
                aliceParentRect.gameObject.SetActive(true);
                // Right puts the portrait last among its siblings and mirrors it with X scale -1.
                // Left puts it first, unmirrored.
                aliceParentRect.SetAsLastSibling();
                aliceImage.localScale = new Vector3(-1, 1, 1);
                break;
            case AliceFUESide.Left:
                aliceParentRect.gameObject.SetActive(true);
                aliceParentRect.SetAsFirstSibling();
                aliceImage.localScale = Vector3.one;
                break;
            default: break;
        }
    }

    public void ShowTextBox(string localizationTextKey, RectTransform targetRect) {
        textPanel.gameObject.SetActive(true);
        // The panel is moved to the target's world position, and its text is looked up under the
        // "FUE" category.
        textPanel.transform.position = targetRect.position;
        textElement.text = Language.Get(localizationTextKey, "FUE");
    }

    public void HideTextBox() {
        textPanel.gameObject.SetActive(false);
    }

    public void OnPopupClick()
    {
        if (_currentFUEObj != null) {
            _currentFUEObj.OnPopupClick();
        }
    }
    public override void OpenWindow()
    {
        base.OpenWindow();
        BringToTheForeground();
        UIMainController.Instance.BlockEscapeButton = true;
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
        // Notifies the prefab once, then forgets it, so a second close does not call it again.
        if (_currentFUEObj != null) {
            _currentFUEObj.OnWindowClose();
            _currentFUEObj = null;
        }
        UIMainController.Instance.BlockEscapeButton = false;
    }

    public override void TryCloseWindowByEscapeButton()
    {
        //Nothing to do
    }

    public override void OnWindowStateChanged()
    {
        base.OnWindowStateChanged();
        if (CurrentState == WindowState.Closed) {
            EnableCanvas(false);
        }
    }

    /// <summary>
    /// Turning sorting on draws the canvas on the "Particles" layer at order 3. Turning it off only
    /// drops the override and leaves those values set.
    /// </summary>
    public void EnableCanvas(bool value)
    {
        _canvas.overrideSorting = value;
        if( value) {
            _canvas.sortingLayerName = "Particles";
            _canvas.sortingOrder = 3;
        }
    }

    UIFUEObject GetFUEGO(string fueObjectName)
    {
        if (!_fueObjects.ContainsKey(fueObjectName)) {
            CreateFUEGO(fueObjectName);
        }
        return _fueObjects[fueObjectName];
    }

    void CreateFUEGO(string fueObjectName)
    {
        // A missing prefab makes Resources.Load return null and Instantiate fail.
        var instObj = Instantiate(Resources.Load<GameObject>($"FUEPrefabs/{fueObjectName}"));
        UIFUEObject script = instObj.GetComponent<UIFUEObject>();
        script.transform.SetParent(fueObjectsRoot, false);
        _fueObjects.Add(fueObjectName, script);
        SetRootDirty();
    }

    void ClearFUEObjects()
    {
        foreach (var fueObject in _fueObjects.Values) {
            Destroy(fueObject.gameObject);
        }
        _fueObjects.Clear();
    }

    void SetRootDirty()
    {
        // Switching the root off and on makes it and its children go through disable and enable
        // again with the new child attached.
        fueObjectsRoot.gameObject.SetActive(false);
        fueObjectsRoot.gameObject.SetActive(true);
    }
}
