/*
 * Mail definitions are loaded once from the "mails" settings XML into a dictionary keyed by id,
 * while the ids of mail the player holds live in save data. Opening a mail popup first makes sure
 * its window prefab is loaded from Resources and attached under the GameUI window. The popup is
 * then either opened at once or queued as a highest-priority show-popup event on the garden scene
 * queue. Adding, removing and claiming mail change the saved ids and notify active windows, and
 * claiming also grants the mail's rewards.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core;
using UnityEngine;
using System.Xml;

public class MailSystem {
	/// <summary>
	/// Every definition read from XML, keyed by its name attribute; which mails the player holds is
	/// tracked separately in save data.
	/// </summary>
	Dictionary<string, Mail> _mails = new Dictionary<string, Mail>();
	
	/// <summary>
	/// Event args are built once and reused for every notification; the removed-mail args get their
	/// MailId overwritten on each claim or removal.
	/// </summary>
	UIEventsArgs _mailAddedEventAtgs = new UIEventsArgs { eventType = UIEventType.MailAdded };
	UIEventsMailsArgs _mailRemovedEventAtgs = new UIEventsMailsArgs { eventType = UIEventType.MailRemoved };

	public MailSystem() {
		Init();
	}

	void Init() {
		ReadXml();
	}

	public Mail GetMailById(string id) {
		// Unknown ids give null instead of throwing.
		return _mails.ContainsKey(id) ? _mails[id] : null;
	}

	/// <summary>
	/// Returns null when the mail is null; otherwise the window registered under the mail's
	/// PrefabName.
	/// </summary>
	public UIBaseMailPopup AddMailAndOpen(Mail mail, Action<PopupCallbackParameters> onCloseMailPopupWindow) {
		if (!CreateMailWindowPrefab(mail)) {
			return null;
		}
		var window = UIMainController.Instance.GetWindow<UIBaseMailPopup>(mail.PrefabName);
		window.OpenMailPopup(mail, onCloseMailPopupWindow);
		return window;
	}
	
	public void AddMailAndOpenInQueue(Mail mail, Action<PopupCallbackParameters> onCloseMailPopupWindow, string chapterId = null) {
		if (!CreateMailWindowPrefab(mail)) {
			return;
		}
		GameController.Instance.GardenSceneGameEventsQueue
			.Enqueue(new ShowPopupGameEvent<UIBaseMailPopup>(mail.PrefabName, p => {
				p.OpenMailPopup(mail, onCloseMailPopupWindow);
				UIChapterRewardPopup uiChapterRewardPopup = p as UIChapterRewardPopup;
				if (!string.IsNullOrEmpty(chapterId) && uiChapterRewardPopup != null) {
					uiChapterRewardPopup.SetData(chapterId);
				}
			}, GameEventsPriority.Highest, mail.Id));
	}
	
	private bool CreateMailWindowPrefab(Mail mail) {
		if (mail == null) {
			Debug.LogError("Mail == null - починить!!!");
			return false;
		}
		
		// The prefab is loaded from "MailWindows/" plus PrefabName and attached only once; later
		// calls reuse the registered window.
		if (!UIMainController.Instance.HasWindow(mail.PrefabName)) {		
			GameObject mailWindowGO = Resources.Load<GameObject>("MailWindows/"+mail.PrefabName);
			UIGameWindow gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
			gameWindow.AddChildPopup(mailWindowGO.GetComponent<UIBaseWindow>());
			return true;
		}
		return true;
	}	
	
	public void AddMail(string id) {
		StorageController.Instance.SavesData.AddMail(id);
		UIMainController.Instance.NotifyActiveWindows(_mailAddedEventAtgs);
	}
	
	public void RemoveMail(string id) {
		if (!StorageController.Instance.SavesData.ContainsMail(id)) {
			return;
		}
		StorageController.Instance.SavesData.RemoveMail(id);
		_mailRemovedEventAtgs.MailId = id;
		UIMainController.Instance.NotifyActiveWindows(_mailRemovedEventAtgs);
	}

	public void ClaimMail(Mail mail, bool instantMail = false) {
		if (!instantMail && !StorageController.Instance.SavesData.ContainsMail(mail.Id)) {
			return;
		}
		// The saved id is removed and windows are notified before the rewards are granted.
		StorageController.Instance.SavesData.RemoveMail(mail.Id);
		_mailRemovedEventAtgs.MailId = mail.Id;
		UIMainController.Instance.NotifyActiveWindows(_mailRemovedEventAtgs);
		mail.ReceiveAllRewards();
	}

	public IEnumerable<string> GetMailIds() {
		return StorageController.Instance.SavesData.GetMailIds();
	}
	
	bool ReadXml(){	
		string path =  "mails";
		TextAsset textAsset = AssetBundlesLoader.Instance.GetSettingsXMLAsset(null, path);
		
		if(!textAsset){
			Debug.Log("Problem loading XML");
			return false;
		}
		var stream = new System.IO.MemoryStream(textAsset.bytes);
		
		
		XmlReader reader = XmlReader.Create(stream);
		reader.MoveToContent();

		while (reader.ReadToFollowing("mail")) {
			if (reader.NodeType == XmlNodeType.Element) {
				string tmpId = reader.GetAttribute("name");

				// If a name appears twice, the existing Mail also reads the second element's
				// subtree.
				if (!_mails.ContainsKey(tmpId)) {
					_mails.Add(tmpId, new Mail(tmpId));
				}
				_mails[tmpId].ReadXml(reader.ReadSubtree());
			}
		}
		
		return true;
	}
}
