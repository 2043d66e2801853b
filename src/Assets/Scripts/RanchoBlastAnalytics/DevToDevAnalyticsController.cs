using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RanchoBlastAnalytics
{
    // The devtodev SDK as one of the game's analytics services (beside RanchoBlastAnalyticsController); also logs each
    // call the game makes to the SDK, when the devtodev logs are on in the general settings.
    public class DevToDevAnalyticsController : MonoBehaviour, IAnalyticsController
    {
        public static void LogEvent(string eventName, Dictionary<string, object> parameters)
        {
            if (!ResourceManager.GetGeneralSettings().DevtodevLogsEnabled)
            {
                return;
            }

            Debug.Log(string.Format("[DevToDev] {0}: {1}", eventName, string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value).ToArray())));
        }

        public void Init()
        {
            DevToDev.Analytics.SetActiveLog(ResourceManager.GetGeneralSettings().DevtodevLogsEnabled);
        }

        public void TrackGameUserId(string id)
        {
            DevToDev.Analytics.UserId = id;
        }

        public void TrackCustomEvent(string eventName, Dictionary<string, object> parameters)
        {
            DevToDev.Analytics.CustomEvent(eventName, parameters);
        }
    }
}
