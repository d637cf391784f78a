/*
 * Gives the rest of the game static access to shared object pools and to cached services from the
 * inherited service locator: Gameplay, Session, GameConfig and the two notification services. Each
 * pool is created with a name string.
 */
using GameFramework;
using GameFramework.Common;

namespace Sources
{
    public class Game : GameServiceLocator
    {
        public static Pool ParkingMachines = new Pool("ParkingMachines");
        public static Pool PoliceMachines = new Pool("PoliceMachines");
        public static Pool EmptyParkingSpaces = new Pool("EmptyParkingSpaces");
        public static Pool MoneyAwardingPrefabs = new Pool("MoneyAwardings");
        public static Pool PlayerMachinesInGame = new Pool("PlayerMachinesInGame");

        private static Session _session;
        private static GameConfig _config;
        private static NotificationsController _notificationsController;
        private static NotificationMessenger _notificationMessenger;
        private static Gameplay _gameplay;

        /// <summary>
        /// On first access the backing field is null, so Get&lt;T&gt;() runs and its result is
        /// stored. Later accesses return that stored instance without asking the locator again.
        /// </summary>
        public static Gameplay Gameplay => _gameplay ?? (_gameplay = Get<Gameplay>());
        public static Session Session => _session ?? (_session = Get<Session>());
        public static GameConfig Config => _config ?? (_config = Get<GameConfig>());

        public static NotificationsController NotificationsController =>
            _notificationsController ?? (_notificationsController = Get<NotificationsController>());

        public static NotificationMessenger NotificationMessenger => _notificationMessenger ??
                                                                     (_notificationMessenger =
                                                                         Get<NotificationMessenger>());
    }
}
