/*
 * Opens a Facebook canvas payment for a product and, when the returned JSON reports a completed
 * purchase, grants the product's rewards and reports the sale to the game server. FBPayment pairs
 * an id, fixed at construction, with a status that can be changed later.
 */
using SimpleJSON;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// Model for service requests
/// </summary>
public class FBPayment
{
    public FBPayment(string id)
    {
        Id = id;
    }

    public string Id { get; private set; }
    public FBPaymentStatus Status { get; set; }
}

/// <summary>
/// Client fb payment proccessing implementation
/// </summary>
public static class FbPayments
{
    public static void BuyProduct(ProductItem data)
    {
        // For product key gems10 the payment target is the base URL followed by
        // opengraph/gems10.html.
        string url = ConstantsNetwork.GetBaseURL() + "opengraph/" + data.LocalProductData.ProductKey + ".html";
        Debug.Log(url);
        FB.Canvas.Pay(url, "purchaseitem", 1, null, null, null, null, null, (IPayResult result) =>
        {
            // A cancelled or failed payment dialog does nothing further.
            if (!result.Cancelled && result.Error == null)
            {
                bool success = false;
                JSONNode rJson = JSONNode.Parse(result.RawResult);
                JSONClass response = rJson["response"].AsObject;
                // Only an exact, case-sensitive status of completed counts as success; any other
                // status returns without rewards.
                if (string.Compare((string)response["status"], "completed") == 0)
                {
                    success = true;
                }

                if (!success)
                {
                    return;
                }

                // Rewards are granted on the client before the sale is sent to the server.
                data.LocalProductData.RewardsList.ReceiveAllRewards(true);

                float price = data.LocalProductData.Price;
                    MonoSingleton<Assets.Scripts.Server.Server>.Instance
                        .SaveMoney(data.LocalProductData.ProductKey, data.LocalProductData.Price.ToString(), "USD", price.ToString());
            }
        });
    }
}
