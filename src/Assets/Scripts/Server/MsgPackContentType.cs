/*
 * Serializes request bodies to MessagePack and reads responses back from it, writing no type
 * information. When DebugMode is on, each request and response is also logged as Base64.
 * GetResponseString returns only a fixed marker because the body is binary. The WWW overload of
 * GetResponse passes its bytes to the byte-array overload.
 */
using System;
using System.IO;
using UnityEngine;
using GameDevWare.Serialization;

public class MsgPackContentType : IGameServerContentType
{
	public string GetContentTypeHeader()
	{
		return "application/msgpack";
	}

	public byte[] GetBytes<T>(T postData)
	{
		var memStream = new MemoryStream();
		// The same SuppressTypeInformation option is used in GetResponse, so both directions carry
		// data without type tags.
		MsgPack.Serialize(postData, memStream, SerializationOptions.SuppressTypeInformation);
		var requestBytes = memStream.ToArray();

		if (ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("REQUEST BASE64 = " + Convert.ToBase64String(requestBytes));
		}
		return requestBytes;
	}

	public string GetResponseString(WWW www)
	{
		return "BINARY";
	}

	public string GetResponseString(byte[] bytes)
	{
		return "BINARY";
	}

	public T GetResponse<T>(WWW www)
	{
		return GetResponse<T>(www.bytes);
	}

	public T GetResponse<T>(byte[] bytes)
	{	
			if (ResourceManager.GetGeneralSettings().DebugMode)
			{
				Debug.Log("RESPONSE BASE64 = " + Convert.ToBase64String(bytes));
			}

			var memStream = new MemoryStream(bytes);
			return MsgPack.Deserialize<T>(memStream, SerializationOptions.SuppressTypeInformation);
	}
}
