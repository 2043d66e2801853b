/*
 * Results handed to request callbacks. The untyped form keeps the status, error details, raw text
 * and the parsed JSON object or array; the typed form wraps the deserialized status, data, message
 * and code envelope.
 */
using SimpleJSON;

public class GameServerResponse
{
	public GameServerResponseStatus status;
	public string gameErrorMessage;
	public int errorCode;
	public string responseString;
	public GameServerResponseDataType dataType;
	public JSONClass data;
	public JSONArray arrayData;
}

public class GameServerResponse<T>
{
	public GameServerResponseStatus status;
	public string responseString;
	public ResponseData<T> responseData;
}

public class ResponseData<T>
{
	public string status;
	public T data;
	public string message;
	public int code;
}
