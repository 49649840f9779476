/*
 * Turns booster button presses into either a purchase popup or a toggle of booster selection on
 * the GameController, then refreshes the booster elements. The Select methods let the booster's
 * count decide, while the Buy methods always go to the purchase popup. When the purchase popup is
 * accepted, the panel tries to buy the amount carried in the callback data. On success the booster
 * is selected; on failure the bank popup opens, and its close callback retries the same purchase.
 * Most entry points do nothing while no GameController instance exists.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIBuyBoostersPanel : MonoBehaviour
{
    /// <summary>
    /// Elements refreshed by UpdateBoosters and searched by GetBoosterElementByType, assigned in
    /// the inspector.
    /// </summary>
    [SerializeField]
    private List<UIBoosterElement> _boosterElements;

    public void SelectBoostTwoBombs()
    {
        OnBoosterButtonClick(BoosterType.TwoBombs);
    }

    public void SelectBoostLightning()
    {
        OnBoosterButtonClick(BoosterType.Lightning);
    }

    public void SelectBoostDynamite()
    {
        OnBoosterButtonClick(BoosterType.DynamiteAndLightning);
    }

    public void SelectBoostDepthBomb()
    {
        OnBoosterButtonClick(BoosterType.DepthBomb);
    }

    public void SelectBoostMegaBomb()
    {
        OnBoosterButtonClick(BoosterType.MegaBomb);
    }

    public void BuyBoostTwoBombs()
    {
        OnBoosterButtonClick(BoosterType.TwoBombs, true);
    }

    public void BuyBoostLightning()
    {
        OnBoosterButtonClick(BoosterType.Lightning, true);
    }

    public void BuyBoostDynamite()
    {
        OnBoosterButtonClick(BoosterType.DynamiteAndLightning, true);
    }

    public void BuyBoostDepthBomb()
    {
        OnBoosterButtonClick(BoosterType.DepthBomb, true);
    }

    public void BuyBoostMegaBomb()
    {
        OnBoosterButtonClick(BoosterType.MegaBomb, true);
    }

    /// <summary>
    /// Locked boosters ignore clicks. A click with buy false on a booster whose count is 0 still
    /// opens the purchase popup instead of selecting it. Example: the count is 3 and the booster is
    /// not selected, so SelectBooster runs and then UpdateBoosters.
    /// </summary>
    public void OnBoosterButtonClick(BoosterType type, bool buy = false)
    {
        if (!MonoSingleton<GameController>.HasInstance)
            return;

        if (MonoSingleton<GameController>.Instance.IsBoosterLocked(type))
            return;
            
        if (buy || MonoSingleton<GameController>.Instance.GetBoosterCount(type) == 0)
        {
            // The price comes from game settings, and the popup's callback is routed to
            // ProcessBuyPopupCallback with the same booster type.
            UIMainController.Instance.GetWindow<UIBuyBoosterWindow>("BuyBooster")
                            .SetData(type, ResourceManager.GetGameSettings().GetBoosterPrice(type))
                            .OpenPopup(par => { ProcessBuyPopupCallback(type, par); });
        }
        else
        {
            if (MonoSingleton<GameController>.Instance.IsBoosterSelected(type))
            {
                MonoSingleton<GameController>.Instance.DeselectBooster(type);
            }
            else
            {
                MonoSingleton<GameController>.Instance.SelectBooster(type);
            }

            UpdateBoosters();
        }
    }

    public void UpdateBoosters()
    {
        if (MonoSingleton<GameController>.HasInstance)
        {
            foreach (UIBoosterElement element in _boosterElements)
            {
                element.UpdateElement();
            }
        }
    }

    /// <summary>
    /// Returns the first element whose boosterType matches, or null when none does.
    /// </summary>
    public UIBoosterElement GetBoosterElementByType(BoosterType type)
    {
        foreach (UIBoosterElement element in _boosterElements)
        {
            if (element.boosterType == type)
            {
                return element;
            }
        }

        return null;
    }

    /// <summary>
    /// Only an Accepted callback buys anything. CustomData must hold a boxed int, which is the
    /// amount passed to TryBuyBoosters.
    /// </summary>
    private void ProcessBuyPopupCallback(BoosterType booster, PopupCallbackParameters par)
    {
        if (!MonoSingleton<GameController>.HasInstance)
            return;
        if (par.CallbackType == PopupCallbackType.Accepted)
        {
            // Only these five types are handled; any other type skips the purchase and only the
            // refresh below runs.
            switch (booster)
            {
                case BoosterType.TwoBombs:
                case BoosterType.DynamiteAndLightning:
                case BoosterType.MegaBomb:
                case BoosterType.DepthBomb:
                case BoosterType.Lightning:
                    if (MonoSingleton<GameController>.Instance.TryBuyBoosters(booster, (int) par.CustomData, false))
                    {
                        MonoSingleton<GameController>.Instance.SelectBooster(booster);
                    }
                    else
                    {
                        ShowBankPopup(booster, (int) par.CustomData);
                    }

                    break;
            }
        }

        // Runs for every callback type, so the elements also refresh after a decline.
        UpdateBoosters();
    }

    /// <summary>
    /// Opens the bank popup on its offers tab. When that popup closes, the same purchase is retried
    /// and the booster is selected if it now succeeds. The source is "Match3" inside Match3Scene
    /// and "Default" elsewhere, and only in that scene is the popup brought to the foreground.
    /// </summary>
    private void ShowBankPopup(BoosterType boosterType, int amount)
    {
        UIBankPopup uiBankPopup = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
        uiBankPopup.OpenPopup(x =>
        {
            if (MonoSingleton<GameController>.Instance)
                if (MonoSingleton<GameController>.Instance.TryBuyBoosters(boosterType, amount, false))
                {
                    MonoSingleton<GameController>.Instance.SelectBooster(boosterType);
                }
        });
        uiBankPopup.OnOffersTabClick();
        uiBankPopup.SetSource(MonoSingleton<SceneLoader>.Instance.CurrentSceneName == "Match3Scene" ? "Match3" : "Default", "BoosterPreLevel");
        if (MonoSingleton<SceneLoader>.Instance.CurrentSceneName == "Match3Scene")
        {
            uiBankPopup.BringToTheForeground();
        }
    }
}
