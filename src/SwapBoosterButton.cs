/*
 * Drives the Swap booster button in a match-3 round. A click with no boosters left opens the buy
 * window. A rejected purchase falls back to the bank popup, which retries the buy when it closes.
 * Otherwise the click toggles Swap selection and clears Hammer, so the two are not selected
 * together. Refresh syncs the button view with the game state. It also turns the BoosterSwap
 * component on the session's main object on or off, and the pause button and slot blur with it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwapBoosterButton : MonoBehaviour
{
    public UIBoosterButton uiButton;
    /// <summary>
    /// Set by Disable and cleared by Enable; it only blocks clicks and does not change
    /// Interactable.
    /// </summary>
    bool _locked = false;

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
		get { return this.uiButton.buttonRef.interactable;}
		set { this.uiButton.buttonRef.interactable = value;}
	}

	public RectTransform Rect
	{
		get { return this.uiButton.GetComponent<RectTransform>();}
	}

	/// <summary>
	/// Searches from the button object upward, so the tween may sit on the button or on any parent.
	/// </summary>
	public UITweenMoveAnimation Tween
	{
		get
		{
			return this.uiButton.GetComponentInParent<UITweenMoveAnimation>();
		}
	}

    public void OnButtonClickAction()
    {
		if (_locked)
			return;
		Match3Engine.AudioAssistant.Shot("TileTap", 0f);
        if (MonoSingleton<GameController>.HasInstance)
        {
			// A count of zero or less turns the click into a purchase flow instead of a selection.
			if (MonoSingleton<GameController>.Instance.GetBoosterCount(BoosterType.Swap) <= 0)
			{
				UIBuyBoosterWindow buyBoostersWindow = UIMainController.Instance.GetWindow<UIBuyBoosterWindow>("BuyBooster");
                buyBoostersWindow.SetData(BoosterType.Swap, ResourceManager.GetGameSettings().GetBoosterPrice(BoosterType.Swap));
				buyBoostersWindow.OpenPopup(par =>
				{
					if (par.CallbackType == PopupCallbackType.Accepted)
					{
						// CustomData holds the amount chosen in the buy window and is cast back to
						// int here.
						if (!MonoSingleton<GameController>.Instance.TryBuyBoosters(BoosterType.Swap, (int)par.CustomData, true))
						{
							ShowBankPopup((int)par.CustomData);
						}
					}
					// Runs on accept and deny alike, so the counter shows whatever count the
					// purchase left.
					this.Refresh();
				});
	            // Returning here keeps an empty booster from being selected in the same click.
	            return;
			}

			if (MonoSingleton<GameController>.Instance.IsBoosterSelected(BoosterType.Swap))
			{
				MonoSingleton<GameController>.Instance.DeselectBooster(BoosterType.Swap);
			}
			else
			{
				MonoSingleton<GameController>.Instance.SelectBooster(BoosterType.Swap);
				// Selecting Swap deselects Hammer, so at most one of the two stays selected after
				// this click.
				if (MonoSingleton<GameController>.Instance.IsBoosterSelected(BoosterType.Hammer))
				{
					MonoSingleton<GameController>.Instance.DeselectBooster(BoosterType.Hammer);
				}
			}
            MonoSingleton<HUDController>.Instance.RefreshBoosterButtons();
        }
    }

	void ShowBankPopup(int amount)
	{
		UIBankPopup bankPopup = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");

		bankPopup.OpenPopup(x =>
			{
				// The game controller is checked again because the popup may close after it is
				// gone. Refresh runs only when the retried purchase succeeds.
				if (MonoSingleton<GameController>.Instance && MonoSingleton<GameController>.Instance.TryBuyBoosters(BoosterType.Swap, amount, true))
				{
					this.Refresh();
				}
			});
		bankPopup.BringToTheForeground();
		bankPopup.SetSource("Match3", "BoosterSwap");
	}

	public void Refresh()
	{
		if (MonoSingleton<GameController>.HasInstance)
		{
			// A locked Swap booster leaves the button and HUD untouched.
			if (!MonoSingleton<GameController>.Instance.IsBoosterLocked(BoosterType.Swap))
			{
				int count = MonoSingleton<GameController>.Instance.GetBoosterCount(BoosterType.Swap);
				bool isSelected = MonoSingleton<GameController>.Instance.IsBoosterSelected(BoosterType.Swap);
				
				uiButton.SetState( count, isSelected);
				if (isSelected)
				{
					Match3Engine.BoosterSwap swap =  Match3Engine.SessionAssistant.main.GetComponent<Match3Engine.BoosterSwap>();
					if (swap)
						swap.enabled = true;

					MonoSingleton<HUDController>.Instance.DisablePauseButton();
					MonoSingleton<HUDController>.Instance.BlurSlots();
				}
				else
				{
					Match3Engine.BoosterSwap swap =  Match3Engine.SessionAssistant.main.GetComponent<Match3Engine.BoosterSwap>();
					if (swap)
						swap.enabled = false;
					// Deselecting Swap restores the pause button and slot blur only when Hammer is
					// not selected. While Hammer is selected they stay as they are.
					if (!MonoSingleton<GameController>.Instance.IsBoosterSelected(BoosterType.Hammer))
					{
						MonoSingleton<HUDController>.Instance.EnablePauseButton();
						MonoSingleton<HUDController>.Instance.UnblurSlots();
					}
				}
			}
		}
	}
}
