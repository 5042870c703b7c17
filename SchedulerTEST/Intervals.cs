using System;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Scheduler;

namespace SchedulerTest
{
    /// <summary>
    /// Each test fixes the current time through CurrentTime, so the computed delay does not depend
    /// on the machine clock.
    /// </summary>
    [TestClass]
    public class Intervals
    {
        public Intervals()
        { }

        [TestMethod]
        public void OneHourEarlierInterval() // The scheduled time is 14:00 and the computer time is 15:00.
        {

            CurrentTime ci = new CurrentTime(new DateTime(2007, 5, 30, 15, 0, 0));
            PeriodicSchedules ps = new PeriodicSchedules(14, 0, 0, PeriodicSchedules.ExecutionType.Daily, ci);
            Console.WriteLine(ps.Interval.ToString());
            // 14:00 has passed, so the next run is 14:00 the next day:
            // 1000 * 60 * 60 * 23 = 82,800,000 ms, 23 hours.
            Assert.AreEqual<double>(1000 * 60 * 60 * 23, ps.Interval);
        }

        [TestMethod]
        public void OneHourLaterInterval() // The scheduled time is 14:00 and the computer time is 13:00
        {

            CurrentTime ci = new CurrentTime(new DateTime(2007, 5, 30, 13, 0, 0));
            PeriodicSchedules ps = new PeriodicSchedules(14, 0, 0, PeriodicSchedules.ExecutionType.Daily, ci);
            Console.WriteLine(ps.Interval.ToString());
            Assert.AreEqual<double>(1000 * 60 *60, ps.Interval);
        }

        [TestMethod]
        public void OneMinuteLaterInterval()
        {

            CurrentTime ci = new CurrentTime(new DateTime(2007, 5, 30, 13, 0, 0));
            // Scheduled 13:01 against a fixed time of 13:00 leaves one minute.
            PeriodicSchedules ps = new PeriodicSchedules(13, 1, 0, PeriodicSchedules.ExecutionType.Daily, ci);
            Console.WriteLine(ps.Interval.ToString());
            // 1000 * 60 = 60,000 ms, one minute.
            Assert.AreEqual<double>(1000 * 60, ps.Interval);
        }

        [TestMethod]
        public void GetFixedStartDateOneHour()
        {
            CurrentTime ci = new CurrentTime(new DateTime(2007, 5, 30, 13, 0, 0));
            // This overload also takes a start date (year, month, day) before the hour, minute and
            // second, and runs every year.
            PeriodicSchedules ps = new PeriodicSchedules(2006,1,1,14, 0, 0, PeriodicSchedules.ExecutionType.Yearly, ci);
            // The next run after now is 2008-01-01 14:00, 216 days and one hour away.
            Assert.AreEqual<double>(1000d * 60 * 60 * (216 * 24 + 1), ps.Interval);
        }
 
    }
}
