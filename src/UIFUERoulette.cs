/*
 * Runs a guided tutorial that keeps a circle mask over one target after another: first the secret
 * bank button, then a chest in the bank popup, then the roulette buy button. At the end it waits
 * for both windows to close. SwitchStage maps stage indexes 0–4 onto handlers, and each handler
 * registers an update action through SetUpdateAction that moves the mask onto its target whenever
 * it runs. Later stages reuse the chest, roulette window and bank popup stored in fields by
 * earlier stages, so the stages must run in the order 0, 1, 2, 3.
 */
using UnityEngine;

public class UIFUERoulette : UIRichFUEObject
{
    // UI
    UISecretChestElement _chestElement;

    // UI
    UIRouletteWindow _rouletteWindow;

    // UI
    UIBankPopup _bankPopup;

    public UIFUERoulette()
    {

    }

    /// <summary>
    /// The base handling runs before the stage handler. Indexes outside 0–4 get only the base
    /// handling.
    /// </summary>
    public override void SwitchStage(int stageIndex)
    {
        base.SwitchStage(stageIndex);
        switch (stageIndex)
        {
            case 0:
                OnSwitchStage0();
                break;
            case 1:
                OnSwitchStage1();
                break;
            case 2:
                OnSwitchStage2();
                break;
            case 3:
                OnSwitchStage3();
                break;
            case 4:
                OnCloseWindow();
                break;
            default:
                break;
        }
    }

    void OnSwitchStage0()
    {
        UIGameWindow _gameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        if (_gameUI == null)
        {
            return;
        }

        GameObject _element = _gameUI.GoSecretBank;
        if (_element != null)
        {
            SetUpdateAction(() => 
            {
                // The mask follows the bank button only while the game window is opening or
                // closed. In any other window state it stays where it was.
                if (_gameUI.CurrentState == UIBaseWindow.WindowState.OpenAnimation || _gameUI.CurrentState == UIBaseWindow.WindowState.Closed)
                {
                    GetcurrentStage().circleMask.position = _element.transform.position;
                }
            });
        }
    }

    void OnSwitchStage1()
    {
        UIGameWindow _gameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        _gameUI.OnSecretChestButtonClick();

        // The chest to highlight is chosen by id from the tutorial window's parameters, which are
        // read as RouletteFUEParams.
        string _chestId = (_fueWindow.FUEParams as RouletteFUEParams).RouletteId;

        _bankPopup = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
        UISecretChestTab _secretChestTab = _bankPopup.GetSecretChestTab();
        _chestElement = _secretChestTab.GetElementById(_chestId);

        if (_chestElement != null)
        {
            _chestElement.SetGiftMode();
            SetUpdateAction(() =>
            {
                GetcurrentStage().circleMask.position = _chestElement.GetButton().transform.position;
            });
        }

        // Called after the bank popup has been opened, so the tutorial overlay ends up above it.
        _fueWindow.BringToTheForeground();
    }

    void OnSwitchStage2()
    {
        _fueWindow.EnableCanvas(true);

        if (_chestElement != null)
        {
            _chestElement.OnPlayButtonClickWithGift();
        }
        
        _rouletteWindow = UIMainController.Instance.GetWindow<UIRouletteWindow>("Roulette");

        GameObject _button = _rouletteWindow.GetBuyButtonGameObject();

        if(_button != null)
        {
            SetUpdateAction(() =>
            {
                GetcurrentStage().circleMask.position = _button.transform.position;
            });
        }
    }

    void OnSwitchStage3()
    {
        // The overlay canvas is hidden before the spin is started, so the roulette runs with no
        // mask over it.
        _fueWindow.EnableCanvas(false);
        _rouletteWindow.OnPlayButtonClick();

        SetUpdateAction(() =>
        {
            // Checked each time the update action runs. Once both the bank popup and the roulette
            // are hidden, the tutorial moves to stage 4, whose handler adds nothing beyond the
            // base stage switch.
            if(_bankPopup.IsWindowVisible() == false && _rouletteWindow.IsWindowVisible() == false)
            {
                SwitchStage(4);
            }
        });
    }

    void OnCloseWindow()
    {
    }
}
