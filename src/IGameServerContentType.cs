/*
 * Encoding of game-server request bodies and responses (JSON or MessagePack).
 */
using UnityEngine;

public interface IGameServerContentType
{
	string GetContentTypeHeader();

	byte[] GetBytes<T>(T postData);

	string GetResponseString(WWW www);

	T GetResponse<T>(WWW www);
}
