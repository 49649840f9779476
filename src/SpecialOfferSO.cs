/*
 * Holds the asset names and localization keys that present one offer, and builds its UI from the
 * "uibundle" asset bundle. Prefab getters load a bundle asset and read a component from it.
 * Element getters instantiate that prefab and run `AssetReferenceUtils.LoadAssets` on the copy.
 * Text getters look up their key in the "SpecialOffers" localization section.
 */
using UnityEngine;

public class SpecialOfferSO : ScriptableObject
{
	public string popupName;
	
	public string newBankElement;

	public string titleTextKey;
	public string descriptionTextKey;
	public string buttonTextKey;
	public string soldOutButtonTextKey;
	public string percentTextKey;
	
	public string saleNotificationName;
	public string saleTextKey;

	public string rewardPrefabNameTemplate;
	public string newRewardPrefabNameTemplate;

	public UINewBankOfferElement GetNewBankOfferPrefab()
	{
		return MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<GameObject>("uibundle", newBankElement, true).GetComponent<UINewBankOfferElement>();
	}
	
	public UINewBankOfferElement GetNewBankOfferElement()
	{
		var prefab = GetNewBankOfferPrefab();
		UINewBankOfferElement thematicPrefab = prefab.GetThematicPrefab();
		// The thematic variant is instantiated when the base prefab supplies one; otherwise the
		// base prefab itself is used.
		GameObject prefabGameObject = thematicPrefab != null ? thematicPrefab.gameObject : prefab.gameObject;
		UINewBankOfferElement element = Object.Instantiate(prefabGameObject).GetComponent<UINewBankOfferElement>();
		AssetReferenceUtils.LoadAssets(element.gameObject);
		return element;
	}
	
	public UISpecialOfferReward GetNewRewardPrefab(BaseReward reward)
	{
		// The template is a format string whose `{0}` receives the reward's prefab name, e.g.
		// "Reward_{0}" with "Coins" gives "Reward_Coins".
		string name = string.Format(newRewardPrefabNameTemplate, reward.GetUIPrefabNameSpecialOffers());
		return MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<GameObject>("uibundle", name, true).GetComponent<UISpecialOfferReward>();
	}
	
	public UISpecialOfferReward GetNewRewardElement(BaseReward reward)
	{
		UISpecialOfferReward element = Object.Instantiate(GetNewRewardPrefab(reward).gameObject).GetComponent<UISpecialOfferReward>();
		AssetReferenceUtils.LoadAssets(element.gameObject);
		return element;
	}

	public void ShowPopup(SpecialOffer specialOffer)
	{
		// The popup instance is shared across offers; `OpenWindow` receives both the offer and
		// this asset so the window can read its texts and prefabs.
		UIBaseSpecialOfferPopup popup = GetSpecialOfferPopup();

		popup.OpenWindow(specialOffer, this);
	}

	public void ShowNotificationItem(SpecialOffer specialOffer)
	{
		UIGameWindow gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
		gameWindow.notificationsPanel.saleNotificationContainer.ShowNotification(specialOffer);
	}

	public UISaleNotificationElement GetNotificationElementPrefab()
	{
		return MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<GameObject>("uibundle",
			saleNotificationName, true).GetComponent<UISaleNotificationElement>();
	}

	public string GetLocalizedTitleText()
	{
		return Language.Get(titleTextKey, "SpecialOffers");
	}
	public string GetLocalizedDescriptionText()
	{
		return Language.Get(descriptionTextKey, "SpecialOffers");
	}
	public string GetLocalizedButtonText()
	{
		return Language.Get(buttonTextKey, "SpecialOffers");
	}
	
	public string GetLocalizedSoldOutButtonText()
	{
		return Language.Get(soldOutButtonTextKey, "SpecialOffers");
	}
	public string GetLocalizedPercentText()
	{
		return Language.Get(percentTextKey, "SpecialOffers");
	}

	public string GetLocalizedSaleText()
	{
		return Language.Get(saleTextKey, "SpecialOffers");
	}

	private UIBaseSpecialOfferPopup GetSpecialOfferPopup()
	{
		UIBaseSpecialOfferPopup popup = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<GameObject>("uibundle", popupName, true).GetComponent<UIBaseSpecialOfferPopup>();
		// The prefab's `nameId` is the key under which `UIMainController` registers the window.
		string windowName = popup.nameId;
		if (!UIMainController.Instance.HasWindow(windowName))
		{
			UIGameWindow gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
			// On first use the bundle prefab is handed to the game window as a child popup, then
			// the registered window is fetched back by name. Assets load on that instance, not on
			// the prefab.
			gameWindow.AddChildPopup(popup.GetComponent<UIBaseWindow>());

			UIBaseSpecialOfferPopup uiPopup = UIMainController.Instance.GetWindow<UIBaseSpecialOfferPopup>(windowName);
			AssetReferenceUtils.LoadAssets(uiPopup.gameObject);
			return uiPopup;
		}

		// Later calls return the already registered window, and `LoadAssets` is not run again.
		return UIMainController.Instance.GetWindow<UIBaseSpecialOfferPopup>(windowName);
	}
}
