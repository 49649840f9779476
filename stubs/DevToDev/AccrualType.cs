// Stand-in for the devtodev SDK's AccrualType (DevToDev): part of a plain stand-in of an analytics service.
namespace DevToDev
{
    public enum AccrualType
    {
        Earned,
        Purchased
    }
}
