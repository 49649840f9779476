/*
 * Posts A/B-test analytics as UTF-8 bodies, built by SerializationUtils, to the analytics URL from
 * settings with the method name appended. The private payment overload fills an ABPaymentDTO,
 * prefixes the group name and sends it through a coroutine on this component. The component must
 * therefore be on an active GameObject for the request to run. The response is only logged, and
 * only in debug mode.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class ABAnalytics : MonoBehaviour
{
	Dictionary<string, string> _headers = new Dictionary<string, string>();

	public void Init(string abTestId)
	{
	}

	public void OnLevelEnd(int levelId, bool won, LevelEndAnalyticsData data, ABLevelData abData)
	{
	}

	public void OnPayment(string txnId, string itemName, float itemPrice, ABSavesData abSavesData)
	{
	}
	
	/// <summary>
	/// TryParse leaves 0 when the id is not an integer: "123" gives 123 and "abc" gives 0.
	/// </summary>
	private int GetUserIdInt()
	{
		int userId;
		int.TryParse(AppUtils.GetActualUserId(), out userId);
		return userId;
	}
	
	/// <summary>
	/// Example: prefix "x_" with group "B" gives "x_B".
	/// </summary>
	private string AppendGroupNamePrefix(string abGroupName)
	{
		return ResourceManager.GetAnalyticsSettings().GetABTestingPrefix() + abGroupName;
	}

	private void OnPayment(int userId, string txnId, string itemName, float itemPrice, int levelId, string abGroupName, int abv)
	{
		var data = new ABPaymentDTO();
		data.userId = userId;
		data.levelId = levelId;
		data.orderId = txnId;
		data.itemName = itemName;
		data.itemPrice = itemPrice;
		data.ab = AppendGroupNamePrefix(abGroupName);
		data.ab_v = abv;
		
		Post("OnPayment", data);
	}

	private void Post<T>(string methodName, T postData)
	{
		StartCoroutine(PostCoroutine(methodName, postData));
	}

	private IEnumerator PostCoroutine<T>(string methodName, T postData)
	{
		string path = string.Format(ResourceManager.GetAnalyticsSettings().GetABAnalyticsURL() + methodName);
		var body = Encoding.UTF8.GetBytes(SerializationUtils.SerializeIfNotString(postData));
		
		if (ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("AB Analytics request: " + path);
		}
		
		// Passing a body makes WWW send a POST. _headers is never filled, so no extra headers are
		// sent.
		var www = new WWW(path, body, _headers);

		yield return www;

		if (ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log(string.Format("ABAnalytics response = {0}", www.error != null ? www.error : www.text));
		}
	}
}

public class ABInitDTO
{
	public int userId;
	public string ab;
}

public class ABLevelDTO
{
	public int userId;
	public int levelId;
	public bool won;
	public int duration;
	public int movesTotal;
	public int movesSpent;
	public int movesAdd;
	public bool nwa;
	public string ab;
	public int ab_v;
	public string levelKey;
}

public class ABPaymentDTO
{
	public int userId;
	public int levelId;
	public string orderId;
	public string itemName;
	public float itemPrice;
	public string ab;
	public int ab_v;
}
