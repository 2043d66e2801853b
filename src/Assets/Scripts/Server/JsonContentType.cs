/*
 * Encodes request bodies as UTF-8 JSON and decodes UTF-8 JSON responses through
 * SerializationUtils. It accepts either a WWW result or a raw byte array, and both go through the
 * same string path.
 */
using System.Text;
using UnityEngine;

public class JsonContentType : IGameServerContentType
{
	public string GetContentTypeHeader()
	{
		// Returns null rather than a type name, unlike the MessagePack variant.
		return null;
	}

	public byte[] GetBytes<T>(T postData)
	{
		// A null body is sent as an empty JSON object, {}, instead of being serialized.
		return Encoding.UTF8.GetBytes(postData == null ? "{}" : SerializationUtils.SerializeIfNotString(postData));
	}

	public string GetResponseString(WWW www)
	{
		return Encoding.UTF8.GetString(www.bytes, 0, www.bytes.Length);
	}

	public string GetResponseString(byte[] bytes)
	{
		return Encoding.UTF8.GetString(bytes, 0, bytes.Length);
	}

	public T GetResponse<T>(WWW www)
	{
		var responseString = GetResponseString(www);
		return SerializationUtils.Deserialize<T>(responseString);
	}

	public T GetResponse<T>(byte[] bytes)
	{
		var responseString = GetResponseString(bytes);
		return SerializationUtils.Deserialize<T>(responseString);
	}
}
