/*
 * Tracks whether the free gift can be taken, using the session's GiftIsAvalaible flag and the time
 * of the last take. On awake and on each tick it makes the gift available once at least an hour
 * has passed since that time, then invokes the availability callback. Taking the gift clears the
 * flag, records the time and reschedules the free_gift and gift_rotten notifications.
 */
using GameFramework;
using GameFramework.Common;
using GameFramework.Attributes;
using System;

namespace Sources
{
    public class NotificationMessenger : ISecondsTick, ICreateOnRequest, IAwake
    {
        public delegate void OnGiftAvalaibleCallback();
        public OnGiftAvalaibleCallback OnFreeGiftIsAvalaibleActionCallback;

        public delegate void OnGiftTakeActionCallback();
        public OnGiftTakeActionCallback OnTakeGiftActionCallback;

        public void OnAwake()
        {
            GameServiceLocator<DataOptions>.Ticks.Add(this);
            OnFreeGiftIsAvalaibleAction();
        }

        /// <summary>
        /// Does nothing while the gift is already available, so the availability callback fires
        /// once per cycle rather than every second.
        /// </summary>
        void OnFreeGiftIsAvalaibleAction() {
            if (!Game.Session.GiftIsAvalaible) {

                // Маленькая заглушка для исправления старого сохранения
                if (Game.Session.LastDateTimeGiftTake == new DateTime(1601, 1, 1, 3, 0, 0)) {
                    // After this reset, the elapsed-time check below runs against the new take
                    // time, so the span is near zero and the callback doesn't fire on this pass.
                    Game.Session.LastDateTimeGiftTake = DateTime.Now;
                    Game.Session.GiftIsAvalaible = true;
                    Game.NotificationsController.Stop("gift_rotten");
                    Game.NotificationsController.PlanningDynamicNotification("gift_rotten");
                }

                // Обычная логика, вычисляем дату когда подарок стал доступен
                DateTime dateNow = DateTime.Now;
                DateTime dateLike = Game.Session.LastDateTimeGiftTake;
                dateLike.AddHours(1);
                // The span is measured from the stored take time; for example, a take 65 minutes
                // ago gives about 1.08 hours and makes the gift available.
                TimeSpan dateSpan = dateNow.Subtract(dateLike);
                if (dateSpan.TotalHours >= 1) {
                    Game.Session.GiftIsAvalaible = true;
                    if (OnFreeGiftIsAvalaibleActionCallback != null) {
                        OnFreeGiftIsAvalaibleActionCallback.Invoke();
                    }
                }
            }
        }

        public bool FreeGiftIsAvalaible() {
            return Game.Session.GiftIsAvalaible;
        }

        /// <summary>
        /// When no gift is available it only invokes the take callback. The gift_rotten
        /// notification is stopped before being planned again.
        /// </summary>
        public void OnTakeGiftAction() {
            if (Game.Session.GiftIsAvalaible) {
                Game.Session.GiftIsAvalaible = false;
                Game.Session.LastDateTimeGiftTake = DateTime.Now;
                Game.NotificationsController.PlanningDynamicNotification("free_gift");
                Game.NotificationsController.Stop("gift_rotten");
                Game.NotificationsController.PlanningDynamicNotification("gift_rotten");
            }
            OnTakeGiftActionCallback.Invoke();
        }

        public void OnSecondsTick(float seconds)
        {
            OnFreeGiftIsAvalaibleAction();
        }
    }
}
