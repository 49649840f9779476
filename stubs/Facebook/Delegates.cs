// Stand-in for the Facebook SDK's (Facebook.Unity) delegates and HttpMethod: part of a plain stand-in of a sign-in service.
namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }
}
