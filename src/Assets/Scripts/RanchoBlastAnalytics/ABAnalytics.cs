/*
 * Init sends one "ab_group" custom event to every IAnalyticsController component on the
 * RanchoBlastAnalyticsController object. The event carries the group id, or "none" when the id is
 * null or empty. Without that controller, nothing is sent.
 */
using System.Collections.Generic;

namespace RanchoBlastAnalytics
{
    // Tells the game's analytics services (those of RanchoBlastAnalyticsController) the player's A/B test group.
    public class ABAnalytics : MonoSingleton<ABAnalytics>
    {
        public void Init(string groupId)
        {
            if (!RanchoBlastAnalyticsController.HasInstance)
            {
                return;
            }

            var parameters = new Dictionary<string, object> { { "abgroup", string.IsNullOrEmpty(groupId) ? "none" : groupId } };
            foreach (var controller in RanchoBlastAnalyticsController.Instance.GetComponents<IAnalyticsController>())
            {
                controller.TrackCustomEvent("ab_group", parameters);
            }
        }
    }
}
