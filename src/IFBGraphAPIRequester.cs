using System.Collections.Generic;
using Facebook.Unity;

// Sends a Facebook Graph API request: through the Facebook SDK (FBSDKGraphAPIRequester) or over the web (WebGLGraphAPIRequester).
public interface IFBGraphAPIRequester
{
    void API(string query,
        HttpMethod method,
        FacebookDelegate<IGraphResult> callback = null,
        IDictionary<string, string> formData = null);
}
