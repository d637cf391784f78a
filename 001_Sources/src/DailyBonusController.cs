using GameFramework.Data;

namespace Sources
{
    /// <summary>
    /// Gives the daily-bonus window the launch data it reads the week's progress from.
    /// </summary>
    public class DailyBonusController
    {
        public DataLaunches GetDataLaunches() {
            return Game.Get<DataLaunches>();
        }

        public bool NewDayCome() {
            return GetDataLaunches().NewDay;
        }
    }
}
