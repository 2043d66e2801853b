/*
 * Notifications are only recorded in a list of text key and fire time, and
 * ScheduleAllLocalNotifications rebuilds that list from scratch on each call. Nothing is recorded
 * until RegisterForNotifications has run and a save progress exists.
 */
using System.Collections.Generic;
using Assets.Scripts.Core;
using UnityEngine;

namespace Assets.Scripts.LocalNotifications
{
    // Local notifications scheduled while the game is paused or closed: lives refilled, pets ready to be fed.
    public class NotificationsController
    {
        public struct LocalNotification
        {
            public string textKey;
            public int fireTime;
        }

        private readonly List<LocalNotification> _scheduled = new List<LocalNotification>();
        private bool _registered;

        public void RegisterForNotifications()
        {
            _registered = true;
        }

        public void ScheduleAllLocalNotifications()
        {
            CancelAllLocalNotifications();
            if (!_registered || StorageController.Instance.Progress == null)
            {
                return;
            }
            var game = GameController.Instance;
            if (!game.IsHeartsLimitReached())
            {
                // The next recovery restores one heart, and each other missing heart takes one
                // more recovery period. With 5 max and 2 hearts, missing is 2, so full lives come
                // at the next recovery time plus 2 periods.
                var missing = game.GameSettings.maxHearts - game.GetHearts() - 1;
                Schedule("Notifications.LivesFull",
                    StorageController.Instance.Progress.NextHeartRecoveryTime + missing * game.GameSettings.heartRecoveryTime);
            }
            if (FeedingController.HasInstance)
            {
                foreach (var pet in FeedingController.Instance.GetFeedableCharacters())
                {
                    // Pets whose cooldown has already ended are skipped, so only future times are
                    // scheduled.
                    if (pet.CooldownEnd > DateTimeUtils.GetCurrentTime(true))
                    {
                        Schedule("Notifications.PetHungry." + pet.PetKey, pet.CooldownEnd);
                    }
                }
            }
        }

        public void CancelAllLocalNotifications()
        {
            _scheduled.Clear();
        }

        private void Schedule(string textKey, int fireTime)
        {
            _scheduled.Add(new LocalNotification { textKey = textKey, fireTime = fireTime });
            // The debug log shows the localized text and the fire time converted from Unix time.
            if (ResourceManager.GetGeneralSettings().DebugLocalNotify)
            {
                Debug.LogFormat("[LocalNotifications] {0} at {1}", Language.Get(textKey, "Common"), DateTimeUtils.UnixTimeToDateTime(fireTime));
            }
        }
    }
}
