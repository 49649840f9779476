/*
 * Lets the player choose between the local save and the server save, showing the level and coins
 * of both. Choosing a side opens the confirmation popup with that side's data. Only an Accepted
 * answer calls SelectCallBack, with true for the local save and false for the server save, and
 * closes this window. SetType fills the title and description from the resolver behaviour's keys
 * and picks the Facebook or the default skin.
 */
using TMPro;

using UnityEngine;
using UnityEngine.UI;
using System;

public class UISavesResolver : UIPopupWindow
{
    public TMP_Text titleText;
    public TMP_Text descText;

    public TMP_Text currentLevelText;
    public TMP_Text currentCoinsText;

    public TMP_Text serverLevelText;
    public TMP_Text serverCoinsText;

    [SerializeField]
    private GameObject _defaultSkin;

    [SerializeField]
    private GameObject _fbSkin;

    /// <summary>
    /// Must be assigned before a choice is confirmed, since it is called without a null check; true
    /// means the local save was chosen.
    /// </summary>
    public Action<bool> SelectCallBack;

    private SavesMainData _localMainData;
    private SavesMainData _serverMainData;

    public void SetType( BaseResolverBehaviour behaviour, bool fbSkin)
    {
        titleText.text = Language.Get(behaviour.GetTitleTextKey(), "Predefined");
        descText.text = Language.Get( behaviour.GetDescTextKey(), "Predefined");

        if (fbSkin)
            SetFBSkin();
        else
            SetDefaultSkin();
    }

    public void SetMainData( SavesMainData local, SavesMainData server )
    {
        _localMainData = local;
        _serverMainData = server;

        currentCoinsText.text = local.coins.ToString();
        currentLevelText.text = local.level.ToString();

        serverCoinsText.text = server.coins.ToString();
        serverLevelText.text = server.level.ToString();
    }

    public void SelectCurrentGame()
    {
        var popup = UIMainController.Instance.GetWindow<UIResolveConfirmationPopup>(UIWindowType.ResolveConfirmation);
        // The confirmation callback is passed in OpenPopup, before SetData fills the popup's
        // texts.
        popup.OpenPopup(OnConfirmCurrentGame);
        popup.SetData( _localMainData );
    }

    public void SelectServerSaves()
    {
        var popup = UIMainController.Instance.GetWindow<UIResolveConfirmationPopup>(UIWindowType.ResolveConfirmation);
        popup.OpenPopup(OnConfirmServerSaves);
        popup.SetData( _serverMainData );
    }


    private void SetDefaultSkin()
    {
        _defaultSkin.gameObject.SetActive(true);

        _fbSkin.gameObject.SetActive(false);
    }

    private void SetFBSkin()
    {
        _defaultSkin.gameObject.SetActive(false);

        _fbSkin.gameObject.SetActive(true);
    }

    void OnConfirmCurrentGame(PopupCallbackParameters parameters)
    {
        if(parameters.CallbackType == PopupCallbackType.Accepted)
        {
            SelectCallBack(true);
            // The parameterless close drops any callback on this window instead of calling it.
            CloseWindow();
        }
    }

    void OnConfirmServerSaves(PopupCallbackParameters parameters)
    {
        if (parameters.CallbackType == PopupCallbackType.Accepted)
        {
            SelectCallBack(false);
            CloseWindow();
        }
    }
}
