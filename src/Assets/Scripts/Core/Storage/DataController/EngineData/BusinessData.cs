using System;
using System.Collections.Generic;

[Serializable]
public class BusinessData : BaseData
{
    [Serializable]
    public struct BusinessItem
    {
        public string name;
        public Business.BusinessItem.State state;
        public int startTime;
        public int counter;
        public int day;
        public int buildZoneID;
        public int level;
        public int currentProgress;
    }

    public bool available = false;
    public bool upgradeFUEWatched = false;
    public List<BusinessItem> business = new List<BusinessItem>();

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
