/*
 * Start screen window that holds its buttons and skin objects. The start click and the overridden
 * create and open methods only defer to base behaviour, and ClearKeyChain forwards to local
 * storage.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class UIStartScreenWindow : UIBaseWindow
{
    public GameObject ResetButton;
    public GameObject CheatButton;
    public GameObject StartButton;
    public GameObject FacebookButton;
    public GameObject CoinsButton;
    public GameObject GameName;
    public GameObject Loading;

    [SerializeField]
    private GameObject _clearKeyChainButton;

    public Toggle EnableLogs;

    public List<SkinObject> SkinObjects;

    public void OnStartButtonClick()
    {

    }

    protected override void CreateWindow()
    {
        base.CreateWindow();
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
    }

    public void ClearKeyChain()
    {
        GlobalStorageController.Instance.LocalStorage.ClearKeyChain();
    }

    private void SetGameSkin(bool res)
    {
        // When res is false or the theme name is empty, "default" is used.
        string n = res ? ResourceManager.GetGameSettings().GetCurrentTematicSkinName() : null;
        if (string.IsNullOrEmpty(n))
        {
            n = "default";
        }
        foreach (var so in this.SkinObjects)
        {
            // Only skin objects whose name equals the chosen name exactly stay active; all others
            // are turned off.
            so.gObj.SetActive(so.name.Equals(n));
        }
    }
}
