/*
 * Sends game-server HTTP requests as coroutines on a singleton and turns the replies into response
 * objects that it hands to each request's callback. The public Get, Post and PostMsgPack methods
 * start the WWW-based coroutines; the generic Post and PostMsgPack differ only in which shared
 * content-type object encodes the body and decodes the reply. Each request goes to the base URL
 * plus the API prefix plus the request path. It waits frame by frame until the transfer finishes
 * or reports an error, then passes to a ProcessResponse overload, but only when a callback is set.
 * A parallel set of UnityWebRequest coroutines builds the same requests with the same headers.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using EncryptStringSample;

public class GameServerAPI : MonoSingleton<GameServerAPI>
{
    /// <summary>
    /// These encoders hold no state and are reused by every generic request: generic Post uses the
    /// JSON one and PostMsgPack the MessagePack one.
    /// </summary>
    private JsonContentType _jsonContentType = new JsonContentType();
    private MsgPackContentType _msgPackContentType = new MsgPackContentType();

    #region Public API

    /// <summary>
    /// Untyped JSON post. The body is the SimpleJSON object's text, and the account, when given,
    /// supplies the Authorization header for the requested auth type.
    /// </summary>
    public void Post(GameServerPostRequest gsRequest, GameServerAccount authAccount = null, GameServerAuthType authType = GameServerAuthType.Session)
    {
        StartCoroutine(PostCoroutine(gsRequest, authAccount, authType));
    }

    /// <summary>
    /// A GET carries no Authorization or signature header; only the request path varies.
    /// </summary>
    public void Get(GameServerGetRequest gsRequest)
    {
        StartCoroutine(GetCoroutine(gsRequest));
    }

    public void Post<TReq, TResp>(GameServerPostRequest<TReq, TResp> gsRequest, IGameServerCredentials credentials = null, GameServerAuthType authType = GameServerAuthType.Session)
    {
        StartCoroutine(PostCoroutine(gsRequest, credentials, _jsonContentType, authType));
    }

    /// <summary>
    /// Same flow as generic Post, but the body is packed with MessagePack and the content type
    /// contributes its own Content-Type header.
    /// </summary>
    public void PostMsgPack<TReq, TResp>(GameServerPostRequest<TReq, TResp> gsRequest, IGameServerCredentials credentials = null, GameServerAuthType authType = GameServerAuthType.Session)
    {
        StartCoroutine(PostCoroutine(gsRequest, credentials, _msgPackContentType, authType));
    }

    #region Unity WebRequest


    /// <summary>
    /// UnityWebRequest counterpart of GetCoroutine; the reply is buffered in memory so
    /// ProcessResponse can read downloadHandler.data.
    /// </summary>
    private IEnumerator GetCoroutine_UWR(GameServerGetRequest gsRequest)
    {
        string url = ConstantsNetwork.GetBaseURL() + ConstantsNetwork.GetApiReq() + gsRequest.path;
        if (ResourceManager.GetGeneralSettings().DebugApiRequests)
        {
            Debug.Log("UWR_GET: url: " + url);
        }
        using (UnityWebRequest www = new UnityWebRequest(url, UnityWebRequest.kHttpVerbGET))
        {
            www.downloadHandler = new DownloadHandlerBuffer();
            www.Send();
            // Polls once per frame, and the loop also ends as soon as isError is set, so a failed
            // transfer reaches ProcessResponse without waiting for isDone.
            while (!www.isDone && !www.isError)
            {
                yield return null;
            }

            // check for errors
            if (gsRequest.callback != null)
            {
                ProcessResponse(gsRequest, www);
            }
        }
    }

    private IEnumerator PostCoroutine_UWR(GameServerPostRequest gsRequest, GameServerAccount authAccount, GameServerAuthType authType = GameServerAuthType.Session)
    {
        string url = ConstantsNetwork.GetBaseURL() + ConstantsNetwork.GetApiReq() + gsRequest.path;
        // A null postData still produces the bytes of "{}", but in that case neither the upload
        // handler nor the signature is set below, so the request goes out without a body.
        byte[] body = System.Text.Encoding.UTF8.GetBytes(gsRequest.postData == null ? "{}" : gsRequest.postData.ToString());
        if (ResourceManager.GetGeneralSettings().DebugApiRequests)
        {
            Debug.Log("UWR_POST: url: " + url + " body: " + gsRequest.postData);
        }
        using (UnityWebRequest www = new UnityWebRequest(url, UnityWebRequest.kHttpVerbPOST))
        {
            if (gsRequest.postData != null)
            {
                www.uploadHandler = new UploadHandlerRaw(body);
                www.uploadHandler.contentType = "application/json";
            }
            www.downloadHandler = new DownloadHandlerBuffer();
            if (authAccount != null)
            {
                www.SetRequestHeader("Authorization", authAccount.GetAuthorizationString(authType));
            }
            if (gsRequest.postData != null)
            {
                // X-Signature is an HMAC of the exact uploaded bytes, keyed with the server key,
                // so the body must not change after it is computed.
                www.SetRequestHeader("X-Signature", StringCipher.ComputeHmac(body, ConstantsNetwork.GetServerKeyBytes()));
            }
            www.Send();
            while (!www.isDone && !www.isError)
            {
                yield return null;
            }

            // check for errors
            if (gsRequest.callback != null)
            {
                ProcessResponse(gsRequest, www);
            }
        }
    }

    private IEnumerator PostCoroutine_UWR<TReq, TResp>(GameServerPostRequest<TReq, TResp> gsRequest, IGameServerCredentials credentials, IGameServerContentType contentType, GameServerAuthType authType = GameServerAuthType.Session)
    {
        string url = ConstantsNetwork.GetBaseURL() + ConstantsNetwork.GetApiReq() + gsRequest.path;
        // The content type decides the encoding: JSON text for JsonContentType, or a MessagePack
        // blob for MsgPackContentType.
        byte[] body = contentType.GetBytes<TReq>(gsRequest.postData);
        if (ResourceManager.GetGeneralSettings().DebugApiRequests)
        {
            Debug.Log("POST: url: " + url + " body: " + gsRequest.postData);
        }
        using (UnityWebRequest www = new UnityWebRequest(url, UnityWebRequest.kHttpVerbPOST))
        {
            if (gsRequest.postData != null)
            {
                www.uploadHandler = new UploadHandlerRaw(body);
                www.uploadHandler.contentType = "application/json";
            }
            www.downloadHandler = new DownloadHandlerBuffer();
            if (credentials != null)
            {
                www.SetRequestHeader("Authorization", credentials.GetAuthorizationString(authType));
            }
            if (gsRequest.postData != null)
            {
                www.SetRequestHeader("X-Signature", StringCipher.ComputeHmac(body, ConstantsNetwork.GetServerKeyBytes()));
            }
            // JSON content types return null here, so for them only the upload handler's
            // application/json type applies.
            if (contentType.GetContentTypeHeader() != null)
            {
                www.SetRequestHeader("Content-Type", contentType.GetContentTypeHeader());
            }
            www.Send();
            while (!www.isDone && !www.isError)
            {
                yield return null;
            }

            // check for errors
            if (gsRequest.callback != null)
            {
                ProcessResponse(gsRequest, www, contentType);
            }
        }
    }

    /// <summary>
    /// Builds the untyped response. A transport failure becomes WWWError and nothing is parsed;
    /// otherwise the UTF-8 text is parsed with SimpleJSON and its "status" field chooses between
    /// GameError and Ok.
    /// </summary>
    void ProcessResponse(GameServerRequest gsRequest, UnityWebRequest www)
    {
        GameServerResponse response = new GameServerResponse();
        response.dataType = gsRequest.responseDataType;
        if (www.isError || !string.IsNullOrEmpty(www.error))
        {
            // On a transport error the callback still runs, with only status and dataType set.
            Debug.LogError("Path: " + gsRequest.path + " UWR Error:" + www.error);
            response.status = GameServerResponseStatus.WWWError;
            gsRequest.callback(response);
            return;
        }
        byte[] bytes = www.downloadHandler.data;
        response.responseString = System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length);
        JSONNode jsonNode = JSONNode.Parse(response.responseString);
        if (ResourceManager.GetGeneralSettings().DebugApiRequests)
        {
            Debug.Log("Response: url: " + www.url + " resp: " + response.responseString);
        }
        string status = (string)jsonNode["status"];
        // A reply such as {"status":"error","message":"m","code":7} gives GameError with errorCode
        // 7; any other status, including a missing one, counts as Ok.
        if ("error".Equals(status))
        {
            Debug.LogError(response.responseString);
            response.status = GameServerResponseStatus.GameError;
            response.gameErrorMessage = (string)jsonNode["message"];
            response.errorCode = jsonNode["code"].AsInt;
        }
        else
        {
            response.status = GameServerResponseStatus.Ok;
            // Only the field that matches responseDataType is filled. If "data" has a different
            // shape, the as-cast leaves that field null, and any other data type fills neither
            // field.
            switch (gsRequest.responseDataType)
            {
                case GameServerResponseDataType.JSONClass:
                    response.data = jsonNode["data"] as JSONClass;
                    break;
                case GameServerResponseDataType.JSONArray:
                    response.arrayData = jsonNode["data"] as JSONArray;
                    break;
            }
        }
        gsRequest.callback(response);
    }

    /// <summary>
    /// Typed variant. The content type both renders responseString for logging and deserializes the
    /// whole envelope into ResponseData&lt;T&gt;; message and code stay inside responseData and are
    /// not copied out.
    /// </summary>
    void ProcessResponse<T>(GameServerRequest<T> gsRequest, UnityWebRequest www, IGameServerContentType contentType)
    {
        GameServerResponse<T> response = new GameServerResponse<T>();
        if (www.isError || !string.IsNullOrEmpty(www.error))
        {
            Debug.LogError("Path: " + gsRequest.path + " UWR Error:" + www.error);
            response.status = GameServerResponseStatus.WWWError;
            gsRequest.callback(response);
            return;
        }
        byte[] bytes = www.downloadHandler.data;
        response.responseString = contentType.GetResponseString(bytes);
        if (ResourceManager.GetGeneralSettings().DebugApiRequests)
        {
            Debug.Log("Response: url: " + www.url + " resp: " + response.responseString);
        }
        response.responseData = contentType.GetResponse<ResponseData<T>>(bytes);
        // Only the exact string "error" marks a game error; anything else, including null, is
        // treated as Ok.
        if ("error".Equals(response.responseData.status))
        {
            Debug.LogError(response.responseString);
            response.status = GameServerResponseStatus.GameError;
        }
        else
        {
            response.status = GameServerResponseStatus.Ok;
        }
        gsRequest.callback(response);
    }
    #endregion

    #endregion

    #region WWW

    /// <summary>
    /// WWW-based GET started by Get; the loop yields each frame until the download completes or
    /// error text appears.
    /// </summary>
    IEnumerator GetCoroutine(GameServerGetRequest gsRequest)
    {
        string url = ConstantsNetwork.GetBaseURL() + ConstantsNetwork.GetApiReq() + gsRequest.path;
        if (ResourceManager.GetGeneralSettings().DebugApiRequests)
        {
            Debug.Log("GET: url: " + url);
        }
        WWW www = new WWW(url);
        while (!www.isDone && string.IsNullOrEmpty(www.error))
        {
            yield return null;
        }

        // check for errors
        if (gsRequest.callback != null)
        {
            ProcessResponse(gsRequest, www);
        }
    }

    IEnumerator PostCoroutine(GameServerPostRequest gsRequest, GameServerAccount authAccount, GameServerAuthType authType = GameServerAuthType.Session)
    {
        string url = ConstantsNetwork.GetBaseURL() + ConstantsNetwork.GetApiReq() + gsRequest.path;
        // Unlike the UnityWebRequest variant, this one always sends the "{}" body even when
        // postData is null, yet signs it only when postData exists.
        byte[] body = System.Text.Encoding.UTF8.GetBytes(gsRequest.postData == null ? "{}" : gsRequest.postData.ToString());
        var headers = new Dictionary<string, string>();
        if (authAccount != null)
        {
            headers.Add("Authorization", authAccount.GetAuthorizationString(authType));
        }
        if (gsRequest.postData != null)
        {
            headers.Add("X-Signature", StringCipher.ComputeHmac(body, ConstantsNetwork.GetServerKeyBytes()));
        }
        if (ResourceManager.GetGeneralSettings().DebugApiRequests)
        {
            Debug.Log("POST: url: " + url + " body: " + gsRequest.postData);
        }
        // Passing a body makes WWW send a POST with these headers.
        WWW www = new WWW(url, body, headers);
        while (!www.isDone && string.IsNullOrEmpty(www.error))
        {
            yield return null;
        }

        // check for errors
        if (gsRequest.callback != null)
        {
            ProcessResponse(gsRequest, www);
        }
    }

    IEnumerator PostCoroutine<TReq, TResp>(GameServerPostRequest<TReq, TResp> gsRequest, IGameServerCredentials credentials, IGameServerContentType contentType, GameServerAuthType authType = GameServerAuthType.Session)
    {
        string url = ConstantsNetwork.GetBaseURL() + ConstantsNetwork.GetApiReq() + gsRequest.path;
        byte[] body = contentType.GetBytes<TReq>(gsRequest.postData);
        var headers = new Dictionary<string, string>();
        if (credentials != null)
        {
            headers.Add("Authorization", credentials.GetAuthorizationString(authType));
        }
        if (gsRequest.postData != null)
        {
            headers.Add("X-Signature", StringCipher.ComputeHmac(body, ConstantsNetwork.GetServerKeyBytes()));
        }
        // JSON content types return null, so they add no Content-Type header here.
        if (contentType.GetContentTypeHeader() != null)
        {
            headers.Add("Content-Type", contentType.GetContentTypeHeader());
        }
        if (ResourceManager.GetGeneralSettings().DebugApiRequests)
        {
            // The log uses a copy of the headers with Authorization removed, so the credential
            // never appears in it; SerializeSimpleForm renders the remaining headers as
            // URL-encoded key=value pairs.
            var loggedHeaders = new Dictionary<string, string>(headers);
            loggedHeaders.Remove("Authorization");
            byte[] headersRaw = UnityWebRequest.SerializeSimpleForm(loggedHeaders);
            string headersS = System.Text.Encoding.UTF8.GetString(headersRaw, 0, headersRaw.Length);
            Debug.Log("POST: url: " + url + " head: " + headersS + " body: " + gsRequest.postData);
        }
        WWW www = new WWW(url, body, headers);
        while (!www.isDone && string.IsNullOrEmpty(www.error))
        {
            yield return null;
        }

        // check for errors
        if (gsRequest.callback != null)
        {
            ProcessResponse(gsRequest, www, contentType);
        }
    }

    void ProcessResponse(GameServerRequest gsRequest, WWW www, bool timeOutError = false)
    {
        GameServerResponse response = new GameServerResponse();
        response.dataType = gsRequest.responseDataType;
        if (!string.IsNullOrEmpty(www.error) || timeOutError)
        {
            Debug.LogError("Path: " + gsRequest.path + " WWW Error:" + www.error + " timeOutError:" + timeOutError);
            response.status = GameServerResponseStatus.WWWError;
            gsRequest.callback(response);
            return;
        }
        response.responseString = System.Text.Encoding.UTF8.GetString(www.bytes, 0, www.bytes.Length);
        JSONNode jsonNode = JSONNode.Parse(response.responseString);
        if (ResourceManager.GetGeneralSettings().DebugApiRequests)
        {
            Debug.Log("Response: url: " + www.url + " resp: " + response.responseString);
        }
        string status = (string)jsonNode["status"];
        if ("error".Equals(status))
        {
            Debug.LogError(response.responseString);
            response.status = GameServerResponseStatus.GameError;
            response.gameErrorMessage = (string)jsonNode["message"];
            response.errorCode = jsonNode["code"].AsInt;
        }
        else
        {
            response.status = GameServerResponseStatus.Ok;
            switch (gsRequest.responseDataType)
            {
                case GameServerResponseDataType.JSONClass:
                    response.data = jsonNode["data"] as JSONClass;
                    break;
                case GameServerResponseDataType.JSONArray:
                    response.arrayData = jsonNode["data"] as JSONArray;
                    break;
            }
        }
        gsRequest.callback(response);
    }

    /// <summary>
    /// Typed WWW counterpart of the UnityWebRequest version, with the same status rules.
    /// </summary>
    void ProcessResponse<T>(GameServerRequest<T> gsRequest, WWW www, IGameServerContentType contentType, bool timeOutError = false)
    {
        GameServerResponse<T> response = new GameServerResponse<T>();
        if (!string.IsNullOrEmpty(www.error) || timeOutError)
        {
            Debug.LogError("Path: " + gsRequest.path + " WWW Error:" + www.error + " timeOutError:" + timeOutError);
            response.status = GameServerResponseStatus.WWWError;
            gsRequest.callback(response);
            return;
        }
        response.responseString = contentType.GetResponseString(www);
        if (ResourceManager.GetGeneralSettings().DebugApiRequests)
        {
            Debug.Log("Response: url: " + www.url + " resp: " + response.responseString);
        }
        response.responseData = contentType.GetResponse<ResponseData<T>>(www);
        if ("error".Equals(response.responseData.status))
        {
            Debug.LogError(response.responseString);
            response.status = GameServerResponseStatus.GameError;
        }
        else
        {
            response.status = GameServerResponseStatus.Ok;
        }
        gsRequest.callback(response);
    }

    #endregion
}
