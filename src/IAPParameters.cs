/// <summary>
/// What analytics are told of one in-app purchase: its price in US dollars, the coins it gave, and
/// whether it was a test purchase (test purchases are not sent to the attribution service).
/// </summary>
public class IAPParameters
{
    public float usdPrice;
    public int coins;
    public bool test;
}
