/*
 * Keeps a list of request records with id, name, picture URL, type, index and pack; Update and
 * Apply leave it unchanged and only log a warning when debug mode is on.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts;

[Serializable]
public class RequestData : BaseData
{
    [Serializable]
    public struct SRequest
    {
        public string id;
        public string name;
        public string pictureURL;
        public RequestInfo.RequestType requestType;
        public int index;
        public string pack;
    }

    public List<SRequest> requests = new List<SRequest>();

    public override void Update()
    {
        if (ResourceManager.GetGeneralSettings().DebugMode)
            UnityEngine.Debug.LogWarning("smth went wrong");
    }

    public override void Apply()
    {
        if (ResourceManager.GetGeneralSettings().DebugMode)
            UnityEngine.Debug.LogWarning("smth went wrong");
    }
}
