/// <summary>
/// Payment methods, as the game server numbers them in deposit data.
/// </summary>
public enum ePaymentMethod
{
    Facebook = 1,
    GooglePlay = 2,
    AppStore = 3
}
