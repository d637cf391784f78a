/*
 * Keeps launch statistics in DataLaunches and creates them if none exist. The constructor counts
 * the launch, updates the consecutive-day streak and sets the seconds since the saved closing
 * time. It also hooks PrepareSavingData so that time is stamped before saving, and OnFocus
 * measures the elapsed seconds against the same stamp.
 */
using System;
using GameFramework.Data;

namespace GameFramework.Processing
{
    public class ProcessingLaunches : ProcessingBase, IGlobal
    {
        private DataLaunches data;
        
        public ProcessingLaunches()
        {
            data = GameServiceLocator<DataOptions>.Get<DataLaunches>();
            if (data == null) data = GameServiceLocator<DataOptions>.Core.Add<DataLaunches>();

            var now = DateTime.Now;
            data.Launches++;

            // Register the first time
            if (data.ClosingTime.value == 0L) data.ClosingTime = now;
            if (data.NextConsecutiveDay.value == 0L) data.NextConsecutiveDay = now;
            
            // Consecutive
            TimeSpan consecutive = (now - data.NextConsecutiveDay);
            // A negative span means the next day has not arrived yet, so nothing changes. For
            // example, a launch at 10:00 sets the next mark to 10:00 the following day. A launch
            // at 15:00 that day is 0.2 days past the mark and extends the streak, while a launch
            // two days later resets it to 1.
            if (consecutive.TotalDays >= 0)
            {
                if (consecutive.TotalDays < 1) data.ConsecutiveDays++;
                else data.ConsecutiveDays = 1;
            
                data.NewDay = true;
                data.NextConsecutiveDay = now.AddDays(1);
            }
            
            // Calculate the seconds elapsed
            data.SecondsFromLastFocus = (long) (now - data.ClosingTime).TotalSeconds;
            
            // Save for exit
            GameServiceLocator<DataOptions>.Application.OnPrepareSavingData += PrepareSavingData;
        }

        internal void OnFocus(bool focus)
        {
            if (focus)
            {
                data.SecondsFromLastFocus = (long) (DateTime.Now - data.ClosingTime).TotalSeconds;
            }
        }
        
        private void PrepareSavingData()
        {
            data.ClosingTime = DateTime.Now;
        }
    }
}
