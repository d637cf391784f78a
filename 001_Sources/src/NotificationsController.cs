/*
 * Manages scheduled device notifications using the Notifications asset, which it loads from
 * Resources when constructed. The planning methods look an entry up by name and start it only
 * while the player's Notifications option is on. The stop methods cancel a named entry or clear
 * all notifications.
 */
using GameFramework;
using UnityEngine;
using GS = GameFramework.GameServiceLocator;

namespace Sources
{ 
    public class NotificationsController : ICreateOnRequest, IAwake
    {
        private Notifications notifications;
        public NotificationsController()
        {
            // The "as" cast gives null if the resource is missing or is not a Notifications asset,
            // and every later call would then fail on this field.
            notifications = Resources.Load("NotificationsSettings") as Notifications;
        }
        public void OnAwake()
        {
        }

        public void PlanningStaticNotification(string name)
        {
            if (GS.Options.Notifications)
            {
                // An unknown name makes the lookup return null, and calling the start method on it
                // throws a NullReferenceException. The dynamic planners behave the same way.
                notifications.GetStaticNotification(name).StartNotification();
            }
        }

        public void PlanningDynamicNotification(string name)
        {
            if (GS.Options.Notifications)
            {
                notifications.GetDynamicNotification(name).StartDynamicNotification();
            }
        }

        public void PlanningDynamicNotification(string name, int delayHours, 
            TypeNotification typeNotification = TypeNotification.ONE_TIME,
            int timeoutHours = 24)
        {
            if (GS.Options.Notifications)
            {
                // Passes the caller's delay, type and timeout on to the overload that ignores the
                // asset's timing fields.
                notifications.GetDynamicNotification(name).StartDynamicNotification(delayHours, typeNotification, timeoutHours);
            }
        }

        public void Stop(string name)
        {
            // Checks both lists, so a name found in each cancels both IDs. An unknown name does
            // nothing.
            if (notifications.GetStaticNotification(name) != null)
                notifications.GetStaticNotification(name).Stop();
            if (notifications.GetDynamicNotification(name) != null)
               notifications.GetDynamicNotification(name).Stop();
        }

        public void StopAllNotifications()
        {
            // Clears through LocalNotification directly, whether or not the notifications come
            // from the asset's lists.
            LocalNotification.ClearNotifications();
        }
    }
}
