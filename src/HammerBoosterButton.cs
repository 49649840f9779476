/*
 * Handles the hammer booster button. A click with no hammers in stock opens a purchase popup,
 * falling back to the bank when buying fails. A click with stock toggles the hammer selection in
 * GameController and keeps it exclusive with the swap booster. Refresh pushes the count and
 * selection to the UI button, and while the hammer is selected it locks swaps, disables pause and
 * dims the field through HUDController.
 */
using Match3Engine;
using UnityEngine;
using UnityEngine.UI;

public class HammerBoosterButton : MonoBehaviour
{
    public UIBoosterButton uiButton;

    /// <summary>
    /// Set by Disable and Enable; while true, clicks are ignored without sound.
    /// </summary>
    private bool _locked;

    /// <summary>
    /// Rect and Tween are looked up on every access, with Tween searched from the button's parents.
    /// </summary>
    public RectTransform Rect
    {
        get { return uiButton.GetComponent<RectTransform>(); }
    }

    public UITweenMoveAnimation Tween
    {
        get { return uiButton.GetComponentInParent<UITweenMoveAnimation>(); }
    }

    public void Disable()
    {
        _locked = true;
    }

    public void Enable()
    {
        _locked = false;
    }

    public bool Interactable
    {
        get { return uiButton.buttonRef.interactable; }
        set { uiButton.buttonRef.interactable = value; }
    }

    /// <summary>
    /// Falls back to a UIBoosterButton on the same object when none is assigned.
    /// </summary>
    private void Awake()
    {
        if (uiButton == null)
        {
            uiButton = GetComponent<UIBoosterButton>();
        }
    }

    private void Start()
    {
        Refresh();
    }

    public void OnButtonClickAction()
    {
        if (_locked)
        {
            return;
        }

        // The tap sound plays before the GameController check.
        AudioAssistant.Shot("TileTap");
        if (!MonoSingleton<GameController>.HasInstance)
        {
            return;
        }

        if (MonoSingleton<GameController>.Instance.GetBoosterCount(BoosterType.Hammer) <= 0)
        {
            var window = UIMainController.Instance.GetWindow<UIBuyBoosterWindow>("BuyBooster");
            window.SetData(BoosterType.Hammer, ResourceManager.GetGameSettings().GetBoosterPrice(BoosterType.Hammer));
            // Refresh runs after the popup closes, whatever the result. The chosen amount comes
            // from the popup's CustomData; if the purchase fails, the bank opens for the same
            // amount.
            window.OpenPopup(par =>
            {
                if (par.CallbackType == PopupCallbackType.Accepted)
                {
                    if (!MonoSingleton<GameController>.Instance.TryBuyBoosters(BoosterType.Hammer, (int)par.CustomData, true))
                    {
                        ShowBankPopup((int)par.CustomData);
                    }
                }

                Refresh();
            });
        }
        else
        {
            if (MonoSingleton<GameController>.Instance.IsBoosterSelected(BoosterType.Hammer))
            {
                MonoSingleton<GameController>.Instance.DeselectBooster(BoosterType.Hammer);
            }
            else
            {
                MonoSingleton<GameController>.Instance.SelectBooster(BoosterType.Hammer);
                // Selecting the hammer drops a selected swap, so at most one booster is active.
                if (MonoSingleton<GameController>.Instance.IsBoosterSelected(BoosterType.Swap))
                {
                    MonoSingleton<GameController>.Instance.DeselectBooster(BoosterType.Swap);
                }
            }

            MonoSingleton<HUDController>.Instance.RefreshBoosterButtons();
        }
    }

    private void ShowBankPopup(int amount)
    {
        var window = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
        // After the bank closes, whatever the result, the purchase is tried again, and the button
        // is refreshed only if it succeeds.
        window.OpenPopup(x =>
        {
            if (MonoSingleton<GameController>.Instance
                && MonoSingleton<GameController>.Instance.TryBuyBoosters(BoosterType.Hammer, amount, true))
            {
                Refresh();
            }
        });
        window.BringToTheForeground();
        window.SetSource("Match3", "BoosterHammer");
    }

    public void Refresh()
    {
        if (MonoSingleton<GameController>.HasInstance)
        {
            int boosterCount = MonoSingleton<GameController>.Instance.GetBoosterCount(BoosterType.Hammer);
            bool isSelected = MonoSingleton<GameController>.Instance.IsBoosterSelected(BoosterType.Hammer);
            uiButton.SetState(boosterCount, isSelected);
            if (isSelected)
            {
                ControlAssistant.LockSwap();
                MonoSingleton<HUDController>.Instance.DisablePauseButton();
                MonoSingleton<HUDController>.Instance.BlurSlots();
            }
            else
            {
                ControlAssistant.UnlockSwap();
                // Pause and the overlay are restored only when the swap booster is not selected
                // either, because a selected swap still needs them held.
                if (!MonoSingleton<GameController>.Instance.IsBoosterSelected(BoosterType.Swap))
                {
                    MonoSingleton<HUDController>.Instance.EnablePauseButton();
                    MonoSingleton<HUDController>.Instance.UnblurSlots();
                }
            }
        }
        else
        {
            // Without a GameController, the button shows zero and unselected.
            uiButton.SetState(0, false);
        }
    }
}
