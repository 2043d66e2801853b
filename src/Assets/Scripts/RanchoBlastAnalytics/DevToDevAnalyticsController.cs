using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RanchoBlastAnalytics
{
    // Logs each call the game makes to the devtodev SDK, when the devtodev logs are on in the general settings.
    public static class DevToDevAnalyticsController
    {
        public static void LogEvent(string eventName, Dictionary<string, object> parameters)
        {
            if (!ResourceManager.GetGeneralSettings().DevtodevLogsEnabled)
            {
                return;
            }

            Debug.Log(string.Format("[DevToDev] {0}: {1}", eventName, string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value).ToArray())));
        }
    }
}
