/*
 * A notification for one mail entry. SetMail stores the mail and sets its icon. On click, the
 * matching popup is loaded on first use and added to the game UI, then opened with a callback.
 * When that popup closes, the mail is claimed.
 */
using UnityEngine;

using UnityEngine.UI;

using TMPro;

public class UIMailNotificationElement : MonoBehaviour
{
	public Image mainImage;
	public Button button;
	public TextMeshProUGUI mailCountT;

	private Mail _mail;

	public void SetMail(Mail mail)
	{
		_mail = mail;
		// An empty icon name keeps the existing sprite. When one is loaded, the image is resized
		// to the sprite's native size.
		if (!string.IsNullOrEmpty(_mail.IconName))
		{
			mainImage.sprite = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<Sprite>("uibundle", _mail.IconName);
			mainImage.SetNativeSize();
		}
	}

	public void OnButtonClick()
	{
		if (!UIMainController.Instance.HasWindow(_mail.PrefabName))
		{
			// The popup prefab is loaded from Resources "MailWindows/<PrefabName>" and attached to
			// the GameUI window only the first time.
			GameObject go = Resources.Load<GameObject>("MailWindows/" + _mail.PrefabName);
			UIGameWindow uI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
			uI.AddChildPopup(go.GetComponent<UIBaseWindow>());
		}

		var window = UIMainController.Instance.GetWindow<UIBaseMailPopup>(_mail.PrefabName);
		window.OpenMailPopup(_mail, OnCloseMailPopupWindow);
	}

	private void OnCloseMailPopupWindow(PopupCallbackParameters obj)
	{
		if (_mail != null)
		{
			// The mail is claimed with false as the second argument when its popup closes.
			MonoSingleton<GameController>.Instance.MailSystem.ClaimMail(_mail, false);
		}
	}

	public void SetMailCount(int count)
	{
		// Counts below 2 hide the number. A count of 1 shows no label, and a count of 3 shows "3".
		if (count < 2)
		{
			mailCountT.gameObject.SetActive(false);
		}
		else
		{
			mailCountT.text = count.ToString();
			mailCountT.gameObject.SetActive(true);
		}
	}
}
