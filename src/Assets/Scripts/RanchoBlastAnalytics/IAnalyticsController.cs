using System.Collections.Generic;

namespace RanchoBlastAnalytics
{
    // An analytics service that RanchoBlastAnalyticsController finds among the components of its game object.
    public interface IAnalyticsController
    {
        void Init();

        void TrackGameUserId(string id);

        void TrackCustomEvent(string eventName, Dictionary<string, object> parameters);
    }
}
