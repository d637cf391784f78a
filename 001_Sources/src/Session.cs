/*
 * Holds the player's persistent session data: level progress, name, rating flag, parked-car and
 * money counters, gift timing and garage. It extends DataSession and is created on request through
 * the locator.
 */
using Extentions;
using GameFramework;
using GameFramework.Common;

namespace Sources
{
    public class Session : DataSession, ICreateOnRequest
    {
        public int CurrentPlayerLevel;
        public int LastReceivedLevel;

        public string PlayerName = "Player";
        public bool GameRated;
        public int GameAmountParkedCars;
        public int GameAmountMoney;
        public int GameTargetParkedMachinesForLevelUp;

        public DateTimeSerializable LastDateTimeGiftTake;
        public bool GiftIsAvalaible;

        public Garage garage = new Garage();
    }
}
