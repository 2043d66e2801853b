/*
 * Encodes request bodies and decodes replies for the typed server requests, with one
 * implementation per wire format. The two JSON types have identical bodies: they send strings as
 * raw UTF-8, pass other values through JsonUtility, turn null into "{}", and add no Content-Type
 * header. The MessagePack type packs and unpacks through MsgPackSerializer, supplies its
 * content-type constant, and renders replies as hex only for logging.
 */
using System;
using UnityEngine;

public interface IGameServerContentType
{
	string GetContentTypeHeader();
	byte[] GetBytes<T>(T postData);
	string GetResponseString(WWW www);
	T GetResponse<T>(WWW www);
	string GetResponseString(byte[] bytes);
	T GetResponse<T>(byte[] bytes);
}

public class JsonContentType : IGameServerContentType
{
	public string GetContentTypeHeader()
	{
		return null;
	}

	public byte[] GetBytes<T>(T postData)
	{
		// A string body is sent as-is, so JSON text that is already built is not wrapped again by
		// JsonUtility.
		if (postData is string)
		{
			return System.Text.Encoding.UTF8.GetBytes(postData.ToString());
		}
		return System.Text.Encoding.UTF8.GetBytes(postData == null ? "{}" : JsonUtility.ToJson(postData));
	}

	public string GetResponseString(WWW www)
	{
		return www.text;
	}

	public T GetResponse<T>(WWW www)
	{
		return JsonUtility.FromJson<T>(www.text);
	}

	public string GetResponseString(byte[] bytes)
	{
		return System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length);
	}

	public T GetResponse<T>(byte[] bytes)
	{
		return JsonUtility.FromJson<T>(GetResponseString(bytes));
	}
}

public class JsonUnityContentType : IGameServerContentType
{
	public string GetContentTypeHeader()
	{
		return null;
	}

	public byte[] GetBytes<T>(T postData)
	{
		if (postData is string)
		{
			return System.Text.Encoding.UTF8.GetBytes(postData.ToString());
		}
		return System.Text.Encoding.UTF8.GetBytes(postData == null ? "{}" : JsonUtility.ToJson(postData));
	}

	public string GetResponseString(WWW www)
	{
		return www.text;
	}

	public T GetResponse<T>(WWW www)
	{
		return JsonUtility.FromJson<T>(www.text);
	}

	public string GetResponseString(byte[] bytes)
	{
		return System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length);
	}

	public T GetResponse<T>(byte[] bytes)
	{
		return JsonUtility.FromJson<T>(GetResponseString(bytes));
	}
}

public class MsgPackContentType : IGameServerContentType
{
	public string GetContentTypeHeader()
	{
		return ConstantsNetwork.MSGPACK_CONTENT;
	}

	public byte[] GetBytes<T>(T postData)
	{
		return MsgPackSerializer.Pack(postData);
	}

	/// <summary>
	/// No text form is produced from WWW; only the byte-array overload renders a hex dump.
	/// </summary>
	public string GetResponseString(WWW www)
	{
		return null;
	}

	public T GetResponse<T>(WWW www)
	{
		return GetResponse<T>(www.bytes);
	}

	public string GetResponseString(byte[] bytes)
	{
		// BitConverter gives hyphen-separated hex; for example, the bytes 0x81 0xA4 become
		// "81-A4".
		return BitConverter.ToString(bytes);
	}

	public T GetResponse<T>(byte[] bytes)
	{
		return MsgPackSerializer.Unpack<T>(bytes);
	}
}
