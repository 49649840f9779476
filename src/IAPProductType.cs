/// <summary>
/// Kind of a store product: a coins pack shown in the bank, a product made from a special offer,
/// or a secret product that is sold elsewhere (for example roulette spins) and not listed in the
/// bank. Product data names it in its "type" field.
/// </summary>
public enum IAPProductType
{
    BankProduct,
    SpecialOfferProduct,
    SecretProduct
}
