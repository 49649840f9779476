/*
 * The game's client of the older server API ("api/?op=..." at the base URL of the general
 * settings): loads and posts the saves, gets the special offers, daily events, ad units, the
 * version check and the bundle list, and reports Facebook payments. Every request is sent over
 * HTTP (WWW) for the active user account ("Authorization: <auth type> <token>"); its callback gets
 * the response text, or the transport error. IgnoreServerSave stops the saves from being posted
 * (set while progress is reset); Cheat marks a session whose progress was changed by cheats.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Assets.Scripts.Core;
using SimpleJSON;
using UnityEngine;

namespace Assets.Scripts.Server
{
	public class Server : MonoSingleton<Server>
	{
		public bool IgnoreServerSave { get; set; }

		public bool Cheat { get; set; }

		protected override void Init()
		{
			base.Init();
			DontDestroyOnLoad(gameObject);
		}

		#region Saves

		/// <summary>
		/// The callback gets the whole response ({"status", "data": {"state", "date"}}) or an error.
		/// </summary>
		public void GetSaves(Action<string, string> callback)
		{
			Send(ConstantsNetwork.GET_SAVES, null, callback);
		}

		/// <summary>
		/// The callback gets the saved state, or null when there is none or the request failed.
		/// </summary>
		public void GetSaves(Action<JSONClass> callback)
		{
			GetSaves((response, error) =>
			{
				JSONClass state = null;
				if (error == null)
				{
					try
					{
						state = JSONNode.Parse(response)["data"]["state"] as JSONClass;
					}
					catch (Exception)
					{
						state = null;
					}
				}
				callback(state);
			});
		}

		/// <summary>
		/// Posts a save request body ({"state", "lang", "previous"}); the callback gets the response
		/// ({"status": "ok", "data": {"date"}} when it was taken) or an error.
		/// </summary>
		public void PostSave(JSONObject requestBody, Action<string, string> callback)
		{
			if (IgnoreServerSave)
			{
				if (callback != null)
					callback(null, "Server saves are ignored");
				return;
			}

			Send(ConstantsNetwork.UPLOAD_SAVES, requestBody.ToString(), callback);
		}

		public void PostSave(string state)
		{
			var requestBody = new JSONObject(JSONObject.Type.OBJECT);
			requestBody.AddField("state", new JSONObject(state));
			PostSave(requestBody, null);
		}

		#endregion

		#region Settings from the server

		public void GetSpecialOffers(Action<bool, string> callback)
		{
			Send(ConstantsNetwork.SPECIAL_OFFERS_WITH_SEGMENTS, null, ToSuccessCallback(callback));
		}

		public void GetEvents(Action<bool, string> callback)
		{
			Send(ConstantsNetwork.EVENTS, null, ToSuccessCallback(callback));
		}

		public void GetAdvertising(Action<bool, string> callback)
		{
			Send(ConstantsNetwork.ADVERTISING, null, ToSuccessCallback(callback));
		}

		/// <summary>
		/// Asks for the lowest build the server still accepts ({"data": {"min": build}}). An older
		/// build gets the forced update popup and goes no further; otherwise, or when the server
		/// can't be reached, onChecked runs.
		/// </summary>
		public void CheckVersion(Action onChecked)
		{
			Send(ConstantsNetwork.VERSIONS, null, (response, error) =>
			{
				if (error == null && IsUpdateRequired(response))
				{
					var popup = UIMainController.Instance.GetWindow<UIForcedUpdatePopup>(UIConstants.POPUP_FORCED_UPDATED);
					if (popup != null)
					{
						popup.OpenPopup(null);
						return;
					}
				}

				if (onChecked != null)
					onChecked();
			});
		}

		/// <summary>
		/// Gets the bundle list and keeps it in a file; without an answer the list kept last time is
		/// read instead.
		/// </summary>
		public void GetBundleList(Action onLoaded)
		{
			Send(ConstantsNetwork.BUNDLES, null, (response, error) =>
			{
				bool read = error == null && MonoSingleton<StorageController>.Instance.SaveBundlesList(response);
				if (!read)
					MonoSingleton<StorageController>.Instance.ReadBundlesListFromFile();

				if (onLoaded != null)
					onLoaded();
			});
		}

		#endregion

		#region Payments

		public void SaveMoney(string productKey, string price, string currency, string usdPrice)
		{
			var requestBody = new JSONObject(JSONObject.Type.OBJECT);
			requestBody.AddField("product", productKey);
			requestBody.AddField("price", price);
			requestBody.AddField("currency", currency);
			requestBody.AddField("usd", usdPrice);
			requestBody.AddField("platform", ConstantsNetwork.GetPlatformType());

			Send(ConstantsNetwork.TRACK_DEPOSIT, requestBody.ToString(), null);
		}

		#endregion

		#region Requests

		private static Action<string, string> ToSuccessCallback(Action<bool, string> callback)
		{
			return (response, error) =>
			{
				if (callback != null)
					callback(error == null, error == null ? response : error);
			};
		}

		private bool IsUpdateRequired(string response)
		{
			int minBuild;
			int build;
			try
			{
				minBuild = JSONNode.Parse(response)["data"]["min"].AsInt;
			}
			catch (Exception)
			{
				return false;
			}

			if (!int.TryParse(ResourceManager.GetGeneralSettings().androidVersionCode, out build))
				return false;

			return build < minBuild;
		}

		private string GetURL(string op)
		{
			var settings = ResourceManager.GetGeneralSettings();
			return ConstantsNetwork.GetBaseURL() + ConstantsNetwork.ADD_API_REQUEST + op
				+ "&platform=" + ConstantsNetwork.GetPlatformType()
				+ "&gv=" + settings.MajorBundleVersionInt;
		}

		/// <summary>
		/// A body makes a POST of JSON; no body makes a GET.
		/// </summary>
		private void Send(string op, string body, Action<string, string> callback)
		{
			var headers = new Dictionary<string, string>();
			var accounts = UserAccountController.Instance;
			string token = accounts.GetActualUserToken();
			if (!string.IsNullOrEmpty(token))
				headers["Authorization"] = accounts.GetServerAuthType() + " " + token;

			byte[] bytes = null;
			if (body != null)
			{
				headers["Content-Type"] = "application/json";
				bytes = Encoding.UTF8.GetBytes(body);
			}

			StartCoroutine(SendRequest(GetURL(op), bytes, headers, callback));
		}

		private IEnumerator SendRequest(string url, byte[] body, Dictionary<string, string> headers, Action<string, string> callback)
		{
			WWW www = new WWW(url, body, headers);
			yield return www;

			string error = string.IsNullOrEmpty(www.error) ? null : www.error;
			string response = error == null ? www.text : null;
			www.Dispose();

			if (ResourceManager.GetGeneralSettings().DebugMode)
				Debug.LogFormat("SERVER {0} {1}", url, error ?? response);

			if (callback != null)
				callback(response, error);
		}

		#endregion
	}
}
