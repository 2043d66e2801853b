/*
 * Persistent singleton that talks to the game server for version checks, bundle lists, special
 * offers and payment logging. Each public call builds a request and goes through Request, which
 * starts a POST coroutine when a JSON body is given and a GET otherwise. Both coroutines use
 * UnityWebRequest with a WaitUnityWebRequest wait and report back a response string plus an error
 * string. Init also creates the asset-bundle loader and storage controller singletons when they
 * are missing, and the offers and bundle-list calls read from them. The WWW-based Post and Get
 * coroutines return the same pair of strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using SimpleJSON;
using Assets.Scripts.Core;

namespace Assets.Scripts.Server
{
    public class Server : MonoSingleton<Server>
    {
        protected override void Init()
        {
            base.Init();
            // Keeps the object alive across scene loads, so running request coroutines are not
            // stopped by a scene change.
            DontDestroyOnLoad(this);
            if (!AssetBundlesLoader.HasInstance)
            {
                AssetBundlesLoader.CreateInstance(true);
            }
            if (!StorageController.HasInstance)
            {
                StorageController.CreateInstance();
            }
        }

        /// <summary>
        /// Posts a payment record to the "log" endpoint as {action:"payment", data:{productId,
        /// localizedPrice, currencyCode, inUsd}}. There is no callback, so failures go unreported.
        /// </summary>
        public void SaveMoney(string id, string money, string code, string usd)
        {
            var json = new JSONObject();
            json.AddField("action", "payment");
            var data = new JSONObject();
            data.AddField("productId", id);
            data.AddField("localizedPrice", money);
            data.AddField("currencyCode", code);
            data.AddField("inUsd", usd);
            json.AddField("data", data);
            Request("log", json);
        }

        /// <summary>
        /// Invokes callback only when the build may continue. A build number below either the
        /// server's minimum or its latest for this platform returns early, and the callback never
        /// fires. For example, current 120 with minimum 125 stops, while current 130 with latest
        /// 128 proceeds.
        /// </summary>
        public void CheckVersion(Action callback)
        {
            Request("versions", (resp, error) =>
            {
                if (error == null)
                {
                    try
                    {
                        JSONNode json = JSONNode.Parse(resp);
                        int bundle = Convert.ToInt32((string)json["data"][ConstantsNetwork.GetPlatformType()]);
                        int bundleLeast = Convert.ToInt32((string)json["data"][ConstantsNetwork.GetPlatformType() + "Least"]);
                        int current = ResourceManager.GetGeneralSettings().GetBuildNumber();
                        // A value of 0 on either side of a comparison skips that comparison.
                        if (current > 0 && bundleLeast > 0 && current < bundleLeast)
                        {
                            return;
                        }
                        if (current > 0 && bundle > 0 && current < bundle)
                        {
                            return;
                        }
                    }
                    catch (Exception e)
                    {
                        // A parse failure is logged here, and like a request error it still lets
                        // callback run below.
                        Debug.LogError(e);
                    }
                }
                callback.Invoke();
            });
        }

        public void GetBundleList(Action callback)
        {
            if (ResourceManager.GetGeneralSettings().DebugMode)
            {
                Debug.Log("Downloading savefile from server");
            }
            DownloadBundleList(callback);
        }

        /// <summary>
        /// callback gets true and the body when the reply is non-empty; a failed request gives
        /// false and an empty string. If building the request throws, the exception is logged and
        /// callback is never called.
        /// </summary>
        public void GetSpecialOffers(Action<bool, string> callback)
        {
            try
            {
                var requestLogin = new JSONObject();
                requestLogin.AddField("platform", ConstantsNetwork.GetPlatformType());
                requestLogin.AddField("gameversion", ResourceManager.GetGeneralSettings().MajorBundleVersionInt);
                // Reads the "uibundle" entry from AssetBundlesLoader; an exception here is caught
                // below.
                requestLogin.AddField("version", AssetBundlesLoader.Instance.GetServerBundleParams("uibundle").version);

                Request("offers.list", requestLogin, (resp, error) =>
                {
                    callback(!string.IsNullOrEmpty(resp), resp);
                });
            }
            catch (Exception ex)
            {
                Debug.LogError(string.Format("GetSpecialOffers Exception:\n{0}", ex));
            }
        }

        /// <summary>
        /// With a body the request is a POST with no extra headers; the callback receives the
        /// response text and then the error.
        /// </summary>
        public void Request(string path, JSONObject json, Action<string, string> callBack = null)
        {
            StartCoroutine(Post_UWR(path, json, null, callBack));
        }

        /// <summary>
        /// Without a body the request is a GET.
        /// </summary>
        public void Request(string path, Action<string, string> callBack = null)
        {
            StartCoroutine(Get_UWR(path, callBack));
        }

        #region bundle list

        /// <summary>
        /// Loads the bundle list shipped in streaming assets first, then fetches the server copy
        /// for the current major version. On success the reply is saved and callback runs.
        /// </summary>
        void DownloadBundleList(Action callback)
        {
            StorageController.Instance.ReadStreamingBundlesListFromFile();
            int major = ResourceManager.GetGeneralSettings().MajorBundleVersionInt;
            string url = String.Format("{0}/{1}/{2}", "bundles/", ConstantsNetwork.GetBundleType(), major);
            Request(url, (resp, error) =>
            {
                if (!string.IsNullOrEmpty(error))
                {
                    Debug.LogWarning("Bundle list download failed " + error);
                    // On failure a previously saved list is used if one loads. Otherwise the
                    // connection popup appears and the whole download is retried, and callback is
                    // held back until some attempt succeeds or finds a saved list.
                    bool loaded = StorageController.Instance.ReadBundlesListFromFile();
                    if (!loaded)
                    {
                        ShowLostConnectionPopup(() =>
                        {
                            DownloadBundleList(callback);
                        });
                        return;
                    }
                }
                else
                {
                    Debug.LogWarning("Bundle list downloaded!");
                    StorageController.Instance.SaveBundlesList(resp);
                }
                if (callback != null)
                {
                    callback();
                }
            });
        }

        void ShowLostConnectionPopup(Action onReconnect)
        {
            UINeedInternetConnectionPopup popup = UIMainController.Instance.GetWindow<UINeedInternetConnectionPopup>("NeedInternetConnection");
            // The popup's parameter is ignored; any invocation of the popup callback triggers the
            // retry.
            popup.OpenPopupFirstLoad((param) =>
            {
                onReconnect();
            });
        }
        #endregion

        #region Common structures

        /// <summary>
        /// WWW-based POST; a null json sends "{}".
        /// </summary>
        IEnumerator Post(string path, JSONObject json, Dictionary<string, string> headers, Action<string, string> callBack = null)
        {
            string url = ConstantsNetwork.GetBaseURL() + ConstantsNetwork.GetApiReq() + path;
            byte[] body;
            if (json == null)
            {
                body = System.Text.Encoding.UTF8.GetBytes("{}");
            }
            else
            {
                body = System.Text.Encoding.UTF8.GetBytes(json.ToString());
            }
            if (headers == null)
            {
                headers = new Dictionary<string, string>();
            }
            // This modifies the caller's dictionary, and Add throws if that dictionary already
            // holds Content-Type.
            headers.Add("Content-Type", "application/json");
            WWW www = new WWW(url, body, headers);
            // Yielding the WWW object suspends the coroutine until the transfer completes.
            yield return www;
            if (callBack != null)
            {
                string resp = string.Empty;
                // On error resp stays empty, and the error text is passed alongside it.
                if (www.error == null)
                {
                    resp = System.Text.Encoding.UTF8.GetString(www.bytes);
                }
                callBack(resp, www.error);
            }
        }

        IEnumerator Get(string path, Action<string, string> callBack = null)
        {
            string url = ConstantsNetwork.GetBaseURL() + ConstantsNetwork.GetApiReq() + path;
            WWW www = new WWW(url);
            yield return www;
            if (callBack != null)
            {
                string resp = string.Empty;
                if (www.error == null)
                {
                    resp = System.Text.Encoding.UTF8.GetString(www.bytes);
                }
                callBack(resp, www.error);
            }
        }



        #endregion
        #region  Unity Web Request

        IEnumerator Get_UWR(string path, Action<string, string> callBack = null)
        {
            string baseUrl = ConstantsNetwork.GetBaseURL();
            string url = baseUrl + ConstantsNetwork.GetApiReq() + path;
            using (UnityWebRequest www = new UnityWebRequest(url, UnityWebRequest.kHttpVerbGET))
            {
                www.downloadHandler = new DownloadHandlerBuffer();
                WaitUnityWebRequest waitUWR = new WaitUnityWebRequest(www, 30f, 4);
                www.Send();
                yield return waitUWR;
                if (callBack != null)
                {
                    string resp = string.Empty;
                    // The body is decoded only when neither the request nor the wait reported an
                    // error; otherwise callBack gets an empty string.
                    if (!www.isError && string.IsNullOrEmpty(waitUWR.error))
                    {
                        resp = System.Text.Encoding.UTF8.GetString(www.downloadHandler.data);
                    }
                    callBack(resp, waitUWR.error);
                }
            }
        }

        IEnumerator Post_UWR(string path, JSONObject json, Dictionary<string, string> headers, Action<string, string> callBack = null)
        {
            string url = ConstantsNetwork.GetBaseURL() + ConstantsNetwork.GetApiReq() + path;
            using (UnityWebRequest www = new UnityWebRequest(url, UnityWebRequest.kHttpVerbPOST))
            {
                // A null json leaves the request without an upload handler, so no body is sent.
                if (json != null)
                {
                    www.uploadHandler = new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(json.ToString()));
                    www.uploadHandler.contentType = "application/json";
                }
                www.downloadHandler = new DownloadHandlerBuffer();
                if (headers != null)
                {
                    // Applies each caller-supplied header; Request itself passes none.
                    foreach (KeyValuePair<string, string> header in headers)
                    {
                        www.SetRequestHeader(header.Key, header.Value);
                    }
                }
                WaitUnityWebRequest waitUWR = new WaitUnityWebRequest(www, 30f, 4);
                www.Send();
                yield return waitUWR;
                if (callBack != null)
                {
                    string resp = string.Empty;
                    if (!www.isError && string.IsNullOrEmpty(waitUWR.error))
                    {
                        resp = System.Text.Encoding.UTF8.GetString(www.downloadHandler.data);
                    }
                    callBack(resp, waitUWR.error);
                }
            }
        }

        #endregion
    }
}
