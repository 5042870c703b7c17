/*
 * Supplies a clock that returns the DateTime given to the constructor on every call, so schedule
 * tests see a fixed current time.
 */
using System;
using Scheduler;
namespace SchedulerTest
{
    public class CurrentTime : Scheduler.ICurrentTime
    {
        DateTime currentTime;

        public CurrentTime(DateTime mynow)
        {
            this.currentTime = mynow;
        }
        #region ICurrentTime Members

        public DateTime GetCurrentDateTime()
        {
            return this.currentTime;
        }

        #endregion
    }
}
