/*
 * Encodes request bodies as UTF-8 JSON and decodes whole response bodies back from UTF-8 JSON; a
 * null body is sent as an empty object "{}", and no content type header is supplied.
 */
using System.Text;
using UnityEngine;

public class JsonContentType : IGameServerContentType
{
    public string GetContentTypeHeader()
    {
        return null;
    }

    public byte[] GetBytes<T>(T postData)
    {
        string jsonString = (postData == null) ? "{}" : SerializationUtils.SerializeIfNotString(postData);
        byte[] postBytes = Encoding.UTF8.GetBytes(jsonString);
        return postBytes;
    }

    public string GetResponseString(WWW www)
    {
        return Encoding.UTF8.GetString(www.bytes, 0, www.bytes.Length);
    }

    public T GetResponse<T>(WWW www)
    {
        string responseString = Encoding.UTF8.GetString(www.bytes, 0, www.bytes.Length);
        return SerializationUtils.Deserialize<T>(responseString);   
    }
}
