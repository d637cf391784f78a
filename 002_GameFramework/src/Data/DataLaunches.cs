using System;
using GameFramework.Common;

namespace GameFramework.Data
{
    /// <summary>
    /// Launch tracking kept by ProcessingLaunches; NewDay is not saved, so it holds only for the
    /// launch that began a new day.
    /// </summary>
    [Serializable]
    public class DataLaunches : DataSession
    {
        public int Launches;
        public DateTimeSerializable ClosingTime;
        public DateTimeSerializable NextConsecutiveDay;
        public int ConsecutiveDays;
        public long SecondsFromLastFocus;

        [NonSerialized] public bool NewDay;

        public bool IsFirst => Launches == 1;
    }
}
