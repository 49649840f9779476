/*
 * Draws one button for each name in SelladorAnalytics.Method. A press calls the method here with
 * that exact name, and that method sends a fixed sample event to SelladorAnalytics.Instance. Every
 * call passes a callback that logs the reply's text through trace. One static instance is kept
 * alive across scene loads, so the buttons are drawn once. A new Method entry needs a method here
 * with the same name before its button does anything.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class Example : MonoBehaviour {

	/// <summary>
	/// Holds the first Example to wake; Awake compares every later copy against it.
	/// </summary>
	static private Example instance;
	
	void Awake() {
		// A second copy, such as one created when the scene loads again, destroys its own
		// GameObject at once, so only the first copy keeps drawing buttons.
		if (null != instance && this != instance) {
			DestroyImmediate(gameObject);
		} else {
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
	}
	
	void OnGUI() {
		float y = 0;
		// The buttons share the screen height evenly and leave a tenth of the width free on each
		// side. With a 1000x800 screen and 16 methods, x = 100, width = 1000 - 100*2 = 800 and
		// height = 800/16 = 50. Integer division can leave a few pixels unused at the bottom.
		int amount = Enum.GetValues(typeof(SelladorAnalytics.Method)).Length;
		float width = Screen.width - Screen.width / 10 * 2;
		float height = Screen.height / amount;
		foreach (string name in Enum.GetNames(typeof(SelladorAnalytics.Method))) {
			if(GUI.Button(new Rect(Screen.width / 10, y, width, height), name)) {
				// Invoke finds the method by its name on this component, so the button labels must
				// match the method names exactly.
				Invoke(name, 0);
			}
			y += height;
		}
	}

	public void CreateAccount() {
		trace("CreateAccount");
		SocailLogin ();

		SelladorAnalytics.Instance.CreateAccount((success) => {
			trace(success.text);
		});
	}

	public void OnUserSNConnect() {
		SelladorAnalytics.Instance.OnUserSNConnect (SelladorAnalytics.SNTypeEnum.FACEBOOK, "94f3490-f-394kf-0k30-fk34-0fk34fk0-3-fk034k0-f3", (success) => {
			trace(success.text);
		});
	}

	public void SocailLogin() {
	}

	public void OnUserSNDisconnect() {
		SelladorAnalytics.Instance.OnUserSNDisconnect ((success) => {
			trace(success.text);
		});
	}

	public void OnLevelEnd() {
		SelladorAnalytics.Instance.OnLevelEnd (1, false, 0, 3, (success) => {
			trace(success.text);
		});
	}

	public void OnUserRateApp() {
		SelladorAnalytics.Instance.OnUserRateApp ((success) => {
			trace(success.text);
		});
	}

	public void OnUserInviteFriends() {
		SelladorAnalytics.Instance.OnUserInviteFriends ((success) => {
			trace(success.text);
		});
	}

	public void OnUserLivesAction() {
		SelladorAnalytics.Instance.OnUserLivesAction (true, 1, (success) => {
			trace(success.text);
		});
	}

	public void OnUserLivesReaction() {
		SelladorAnalytics.Instance.OnUserLivesReaction ((success) => {
			trace(success.text);
		});
	}

	public void OnItemUsed() {
		SelladorAnalytics.Instance.OnItemUsed ("example_item", 1, 1, (success) => {
			trace(success.text);
		});
	}

	public void OnItemPurchasedWithValidation() {
		SelladorAnalytics.Instance.OnItemPurchasedWithValidation(SelladorAnalytics.SNTypeEnum.MOBILE_IPHONE, true, "check","coins_pack1", 0.99f, 1, (success) => {
			trace(success.text);
		});
	}

	public void OnItemPurchased() {
		SelladorAnalytics.Instance.OnItemPurchased ("power_up_1", 10f, 3, false, 10, (success) => {
			trace(success.text);
		});
	}

	public void UpdateUserInfo() {
		SelladorAnalytics.Instance.UpdateUserInfo (string.Empty, "noname_example_test", string.Empty, 0, 0, 0 ,0, 0, (success) => {
			trace(success.text);
		});
	}

	public void InsertUserCheat() {
		SelladorAnalytics.Instance.InsertUserCheat ("add_money", (success) => {
			trace(success.text);
		});
	}

	public void OnBuildUpSpeed() {
		SelladorAnalytics.Instance.OnBuildUpSpeed ("quest_id_0", 10, 10, 10, (success) => {
			trace(success.text);
		});
	}

	public void OnBuildingCustomized() {
		SelladorAnalytics.Instance.OnBuildingCustomized ("buildingid_0", "skinid_0", (success) => {
			trace(success.text);
		});
	}

	public void OnQuestCompleted() {
		SelladorAnalytics.Instance.OnQuestCompleted ("quest_10", (success) => {
			trace(success.text);
		});
	}

	public void SetUserPnToken() {
		SelladorAnalytics.Instance.SetUserPnToken ("fiji2fio02o3o020o2032-03kk0f20-fk2f", (success) => {
			trace(success.text);
		});
	}

	public void OnPnReaction() {
		SelladorAnalytics.Instance.OnPnReaction (true, 1, 2, (success) => {
			trace(success.text);
		});
	}

	public void InsertUserBonus() {
		SelladorAnalytics.Instance.InsertUserBonus (SelladorAnalytics.BonusType.OTHER, 10, "gems", (success) => {
			trace(success.text);
		});
	}

	public void OnUserActive() {
		SelladorAnalytics.Instance.OnUserActive ((success) => {
			trace(success.text);
		});
	}

	public void OnSubscribe() {
		SelladorAnalytics.Instance.OnSubscribe (SelladorAnalytics.SnType.INSTAGRAM, (success) => {
			trace(success.text);
		});
	}

	/// <summary>
	/// Joins the arguments with single spaces after a fixed prefix and writes "null" for any null
	/// argument after the first. The first argument must exist and must not be null. For example,
	/// trace("a", null, 3) logs "[SELLADORLAB EXAMPLE] a null 3".
	/// </summary>
	public void trace(params object[] a) {
		string msg = "[SELLADORLAB EXAMPLE] " + a[0].ToString();
		for (int i = 1; i < a.Length; i++) {
			msg += ' ';
			if (a[i] != null)
				msg += a[i].ToString();
			else
				msg += "null";
		}
		Debug.Log(msg);
	}
}
