/*
 * Describes requests to the server API: a path appended to the base URL and API prefix, a callback
 * that receives the response, and, for posts, a body that is either an untyped SimpleJSON object
 * or a typed value.
 */
using SimpleJSON;

public abstract class GameServerRequest
{
    public string path;
    public GameServerCallback callback;
    public GameServerResponseDataType responseDataType = GameServerResponseDataType.JSONClass;
}

public abstract class GameServerRequest<T>
{
    public string path;
    public GameServerDataCallback<T> callback;
}

public class GameServerGetRequest : GameServerRequest
{
}

public class GameServerGetRequest<T> : GameServerRequest<T>
{

}

public class GameServerPostRequest : GameServerRequest
{
    public JSONObject postData;
}

public class GameServerPostRequest<TReq, TResp> : GameServerRequest<TResp>
{
    public TReq postData;
}
