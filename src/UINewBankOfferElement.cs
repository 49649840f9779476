/*
 * Displays one special offer in the bank: texts from its SpecialOfferSO, prices and percent from
 * the SpecialOffer, an optional countdown timer, and one spawned prefab per non-coin reward.
 * Initialize stores both sources and then runs UpdateElements, since every update step reads
 * SpecialOffer and _specialOfferSO. Coin rewards are left out of the reward layout; the coin
 * subclasses show them in their own texts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UINewBankOfferElement : MonoBehaviour
{
    [SerializeField]
    private TMPro.TMP_Text _titleTextElement;

    [SerializeField]
    private TMPro.TMP_Text _descriptionTextElement;

    [SerializeField]
    private TMPro.TMP_Text _buttonTextElement;

	[SerializeField]
	private GameObject _oldPriceElement;

	[SerializeField]
	private TMPro.TMP_Text _oldPriceTextElement;

	[SerializeField]
	private TMPro.TMP_Text _newPriceTextElement;

	[SerializeField]
	private GameObject _percentRoot;

	[SerializeField]
	private TMPro.TMP_Text _percentTextElement1;

	[SerializeField]
	private TMPro.TMP_Text _percentTextElement2;

	[SerializeField]
	private UIAdvancedLayoutGroup _rewardsLayourGroup;

	[SerializeField]
	private GameObject _timerElement;

	[SerializeField]
	private UIUpdater _timerUpdater;

	[SerializeField]
	private TMPro.TMP_Text _timerTextElement;

	[SerializeField]
	private UIThematicOfferVariants _thematicVariants;

	private List<UISpecialOfferReward> _layoutElements = new List<UISpecialOfferReward>();

	public SpecialOffer SpecialOffer;

	protected SpecialOfferSO _specialOfferSO;

    public UINewBankOfferElement()
	{
	}

	public UINewBankOfferElement GetThematicPrefab()
	{
		return this._thematicVariants.GetThematicPrefab();
	}

	public void OnBuyButtonClick()
	{
		this.SpecialOffer.Use();
	}

	public void Initialize(SpecialOffer specialOffer, SpecialOfferSO specialOfferSO)
	{
		// Re-initializing with the same offer only refreshes texts and percent, keeping the
		// running timer and the spawned reward prefabs.
		if (this.SpecialOffer == specialOffer)
		{
			UpdateTexts();
			UpdatePercentElements();
			return;
		}
		this.SpecialOffer = specialOffer;
		this._specialOfferSO = specialOfferSO;
		UpdateElements();
	}

	public virtual void UpdateElements()
	{
		UpdateTexts();
		UpdatePercentElements();
		UpdateTimerElemets();
		UpdateRewardsElements();
	}

	private void UpdateTexts()
	{
		this._titleTextElement.text = this._specialOfferSO.GetLocalizedTitleText();
		this._descriptionTextElement.text = this._specialOfferSO.GetLocalizedDescriptionText();
		this._buttonTextElement.text = this._specialOfferSO.GetLocalizedButtonText();
		this._oldPriceTextElement.text = this.SpecialOffer.GetLocalizedOldPriceText();
		this._newPriceTextElement.text = this.SpecialOffer.GetLocalizedNewPriceText();
		if (this._oldPriceElement != null)
		{
			StoreSpecialOffer storeSpecialOffer = this.SpecialOffer as StoreSpecialOffer;
			// Old price is shown for any non-store offer, and for a store offer only when its USD
			// price differs from the previous IAP product's price.
			this._oldPriceElement.SetActive(storeSpecialOffer == null || storeSpecialOffer.GetUSDPrice() != storeSpecialOffer.GetPreviousIAPProduct().PriceUSD);
		}
		if (this._rewardsLayourGroup != null)
		{
			List<BaseReward> rewardsToShow = this.SpecialOffer.RewardsList.Rewards.Where((BaseReward x) => !(x is CoinsReward)).ToList();
			// Rewrites texts of already spawned reward elements by index, in the same non-coin
			// order used when they were spawned.
			for (int i = 0; i < this._layoutElements.Count; i++)
			{
				this._layoutElements[i].SetText(rewardsToShow[i].GetUIText());
			}
		}
	}

	private void UpdatePercentElements()
	{
		if (this._percentRoot != null)
		{
			// The badge shows only for a positive Percent; both percent texts are written either
			// way.
			this._percentRoot.SetActive(this.SpecialOffer.Percent > 0);
		}
		this._percentTextElement1.text = this.SpecialOffer.GetPercentText();
		this._percentTextElement2.text = this._specialOfferSO.GetLocalizedPercentText();
	}

	private void UpdateTimerElemets()
	{
		if (this._timerElement != null)
		{
			if (this.SpecialOffer.IsTimedOffer())
			{
				// Timed offers start the updater with UpdateTimerText as its callback; untimed
				// ones stop it and hide the timer.
				this._timerUpdater.StartUpdater(new Action(this.UpdateTimerText));
				this._timerElement.SetActive(true);
			}
			else
			{
				this._timerUpdater.StopUpdater();
				this._timerElement.SetActive(false);
			}
		}
	}

	private void UpdateTimerText()
	{
		if (this.SpecialOffer.Expired) {
			return;
		}
		int secondsLeft = this.SpecialOffer.GetSecondsLeft();
		if (secondsLeft >= 0)
		{
			TimeSpan timeSpan = new TimeSpan(0, 0, secondsLeft);
			// Hours come from TotalHours, so they can pass 23: 90061 seconds shows 25:01:01.
			// Negative values leave the previous text in place.
			int num = (int)Math.Floor(timeSpan.TotalHours);
			this._timerTextElement.text = string.Format("{0:00}:{1:00}:{2:00}", num, timeSpan.Minutes, timeSpan.Seconds);
		}
	}

	private void UpdateRewardsElements()
	{
		if (this._rewardsLayourGroup != null)
		{
			for (int i = 0; i < this._layoutElements.Count; i++)
			{
				// DestroyImmediate removes old reward objects at once, so they are no longer under
				// the layout group when it is rebuilt below.
				UnityEngine.Object.DestroyImmediate(this._layoutElements[i].gameObject);
			}
			this._layoutElements.Clear();
			List<BaseReward> rewardsToShow = this.SpecialOffer.RewardsList.Rewards.Where((BaseReward x) => !(x is CoinsReward)).ToList();
			foreach (BaseReward rewardToShow in rewardsToShow)
			{
				// Asset name is the offer's template filled with the reward's prefab name; a
				// reward whose asset is not found in uibundle gets no element.
				string assetName = string.Format(this._specialOfferSO.newRewardPrefabNameTemplate, rewardToShow.GetUIPrefabNameSpecialOffers());
				GameObject bundleAssetByName = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<GameObject>("uibundle", assetName, true);
				if (bundleAssetByName != null)
				{
					// Each instance is parented without keeping world position, gets its asset
					// references loaded and its text set, then is tracked for later refresh and
					// destruction.
					GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(bundleAssetByName, this._rewardsLayourGroup.transform, false);
					if (gameObject != null)
					{
						UISpecialOfferReward component = gameObject.GetComponent<UISpecialOfferReward>();
						AssetReferenceUtils.LoadAssets(component.gameObject);
						component.SetText(rewardToShow.GetUIText());
						this._layoutElements.Add(component);
					}
				}
			}
			this._rewardsLayourGroup.RebuildLayout();
		}
	}
}
