/*
 * NUnit tests for Scheduler.PeriodicSchedules that inject a fixed clock through CurrentTime, so
 * the expected wait before the next run is known exactly. Most tests build a schedule from a time
 * of day (optionally with a start date, or from a full DateTime) plus an ExecutionType, then
 * compare Interval, in milliseconds, with a hand-worked value. Two tests start a live timer and
 * block on a ManualResetEventSlim, bounded at five seconds, until an Elapsed event arrives.
 * GetIntervalRules calls GetInterval directly to check month lengths and the result for an unknown
 * type.
 */
using System;
using NUnit.Framework;

namespace SchedulerTEST
{
    [TestFixture]
    public class PeriodicSchedulesTEST
    {
        [Test]
        public void OneHourEarlierInterval()
        {
            SchedulerTest.CurrentTime mycurrenttime = new SchedulerTest.CurrentTime(new DateTime(2007,5,30,15,0,0));
            // The schedule time of 14:00 is one hour before the injected 15:00; run hourly, 15:00
            // counts as reached, so the next run is 16:00, one hour away.
            Scheduler.PeriodicSchedules myperiodicschedule = new Scheduler.PeriodicSchedules(14,0,0,Scheduler.PeriodicSchedules.ExecutionType.Hourly,mycurrenttime);
            Console.WriteLine(myperiodicschedule.Interval.ToString());
            // Interval is in milliseconds: 3600000 is one hour.
            Assert.AreEqual(3600000d, myperiodicschedule.Interval);
        }
        [Test]
        public void OneHourLaterInterval()
        {
            SchedulerTest.CurrentTime mycurrenttime = new SchedulerTest.CurrentTime(new DateTime(2007, 5, 30, 13, 0, 0));
            // From an injected 13:00, a 14:00 target is one hour ahead, so the wait is the same
            // hour as in the case one hour behind.
            Scheduler.PeriodicSchedules myperiodicschedule = new Scheduler.PeriodicSchedules(14, 0, 0, Scheduler.PeriodicSchedules.ExecutionType.Hourly, mycurrenttime);
            Console.WriteLine(myperiodicschedule.Interval.ToString());
            Assert.AreEqual(3600000d, myperiodicschedule.Interval);
        }
        [Test]
        public void OneMinuteLaterInterval()
        {
            SchedulerTest.CurrentTime mycurrenttime = new SchedulerTest.CurrentTime(new DateTime(2007, 5, 30, 13, 0, 0));
            // Only the minute differs from now: 13:01 from 13:00 gives 60000 ms rather than a full
            // hourly repeat.
            Scheduler.PeriodicSchedules myperiodicschedule = new Scheduler.PeriodicSchedules(13, 1, 0, Scheduler.PeriodicSchedules.ExecutionType.Hourly, mycurrenttime);
            Console.WriteLine(myperiodicschedule.Interval.ToString());
            Assert.AreEqual(60000d, myperiodicschedule.Interval);
        }
        [Test]
        public void GetFixedStartDateOneHour()
        {
            SchedulerTest.CurrentTime mycurrenttime = new SchedulerTest.CurrentTime(new DateTime(2007, 5, 30, 13, 0, 0));
            // The 2006 start date lies well before the injected 30 May 2007, and the expected
            // single hour shows the wait runs to 14:00 that day, not from the old date.
            Scheduler.PeriodicSchedules myperiodicschedule = new Scheduler.PeriodicSchedules(2006,1,1,14, 0, 0, Scheduler.PeriodicSchedules.ExecutionType.Daily, mycurrenttime);
            Assert.AreEqual(3600000d, myperiodicschedule.Interval);
        }
        [Test]
        public void FiresAndWaitsOneRepeatAfterFiring()
        {
            using System.Threading.ManualResetEventSlim fired = new System.Threading.ManualResetEventSlim();
            // The constructor and real clock that the console program uses; disposed first, even when an assertion fails.
            using Scheduler.PeriodicSchedules myperiodicschedule = new Scheduler.PeriodicSchedules(DateTime.Now.AddMilliseconds(300), Scheduler.PeriodicSchedules.ExecutionType.Minutely);
            // Signals the test from the schedule's own Elapsed; the five-second Wait bounds a run
            // due in about 300 ms, so a timer that never fires fails the test instead of hanging
            // it.
            myperiodicschedule.Elapsed += (sender, e) => fired.Set();
            Assert.IsTrue(fired.Wait(5000));
            // The library's own handler runs first and sets the wait to the next minute.
            Assert.AreEqual(60000d, myperiodicschedule.Interval);
        }
        [Test]
        public void WakeBeforeTheRunRaisesNothingAndWaitsForTheRest()
        {
            SchedulerTest.CurrentTime mycurrenttime = new SchedulerTest.CurrentTime(new DateTime(2007, 5, 30, 13, 0, 0));
            using System.Threading.ManualResetEventSlim woke = new System.Threading.ManualResetEventSlim();
            // A monthly run 40 days away is past the longest wait the timer takes, so it wakes early.
            using Scheduler.PeriodicSchedules myperiodicschedule = new Scheduler.PeriodicSchedules(new DateTime(2007, 7, 9, 13, 0, 0), Scheduler.PeriodicSchedules.ExecutionType.Monthly, mycurrenttime);
            // Stays false unless the schedule's own Elapsed is raised, which is what the early
            // wake must not do.
            bool fired = false;
            myperiodicschedule.Elapsed += (sender, e) => fired = true;
            // The timer's own event, raised after the library's handler has run.
            ((System.Timers.Timer)myperiodicschedule).Elapsed += (sender, e) => woke.Set();
            myperiodicschedule.Interval = 1; // wakes it early now
            Assert.IsTrue(woke.Wait(5000));
            Assert.IsFalse(fired);
            // 30 May to 9 July is 1 + 30 + 9 = 40 days; the injected clock does not move, so the
            // remaining wait is still the full 40 days.
            Assert.AreEqual(40 * 86400000d, myperiodicschedule.Interval);
        }
        [Test]
        public void GetIntervalRules()
        {
            SchedulerTest.CurrentTime mycurrenttime = new SchedulerTest.CurrentTime(new DateTime(2007, 5, 30, 13, 0, 0));
            Scheduler.PeriodicSchedules myperiodicschedule = new Scheduler.PeriodicSchedules(14, 0, 0, Scheduler.PeriodicSchedules.ExecutionType.Monthly, mycurrenttime);
            // A month from 31 January ends on the last day of February: 28 days in 2007, 29 in 2008.
            Assert.AreEqual(28 * 86400000d, myperiodicschedule.GetInterval(Scheduler.PeriodicSchedules.ExecutionType.Monthly, new DateTime(2007, 1, 31)));
            Assert.AreEqual(29 * 86400000d, myperiodicschedule.GetInterval(Scheduler.PeriodicSchedules.ExecutionType.Monthly, new DateTime(2008, 1, 31)));
            // 99 matches no named ExecutionType, and the expected result for it is -1.
            Assert.AreEqual(-1d, myperiodicschedule.GetInterval((Scheduler.PeriodicSchedules.ExecutionType)99, new DateTime(2008, 1, 31)));
        }
        [Test]
        public void StartOfExactlyNowWaitsOneRepeat()
        {
            SchedulerTest.CurrentTime mycurrenttime = new SchedulerTest.CurrentTime(new DateTime(2007, 5, 30, 13, 0, 0));
            // A start of 13:00:00 equals the injected now and counts as reached, so the next daily
            // run is 24 hours later: 86400000 ms.
            Scheduler.PeriodicSchedules myperiodicschedule = new Scheduler.PeriodicSchedules(13, 0, 0, Scheduler.PeriodicSchedules.ExecutionType.Daily, mycurrenttime);
            Assert.AreEqual(86400000d, myperiodicschedule.Interval);
        }

    }
}
