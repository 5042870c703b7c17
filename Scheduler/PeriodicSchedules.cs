/*
 * Runs a timer that first fires at a start time and then repeats every minute, hour, day, week,
 * month or year. Each constructor builds a start DateTime, either today's date at a given time of
 * day or a full date, and chains to the main constructor. That constructor sets the first wait,
 * rolling a start already reached forward by whole periods, and starts the timer. The private
 * handler of the base timer resets the wait after each firing and raises the public Elapsed event,
 * sharing the next due time with the roll-forward step.
 */
using System;
using System.Timers;
using Timer = System.Timers.Timer;

namespace Scheduler
{
    public class PeriodicSchedules: Timer
    {
        public enum ExecutionType
        {
            Minutely,
            Hourly,
            Daily,
            Weekly,
            Monthly,
            Yearly
        }

        /// <summary>
        /// Next time a run is due; rolled forward in place by GetFixedStartDate and reset after
        /// each run by the handler.
        /// </summary>
        private DateTime executionStartDate;
        private ICurrentTime currentTime;
        private ExecutionType executionType;

        /// <summary>
        /// Raised at each run. The timer waits at most int.MaxValue ms (about 24.8 days), so a
        /// longer wait wakes it early, and it only waits again for the rest.
        /// </summary>
        public new event ElapsedEventHandler Elapsed;

        /// <summary>
        /// Returns the length of one period from now, in milliseconds: Minutely gives 60,000, Daily
        /// 86,400,000 and Weekly 604,800,000. Monthly and Yearly vary with the calendar, since
        /// AddMonths and AddYears clamp to the last valid day of the month. An unknown enum value
        /// yields -1.
        /// </summary>
        public double GetInterval(ExecutionType executionType,  DateTime now)
        {
            DateTime scheduled;

            switch (executionType)
            {
                case ExecutionType.Minutely:
                    scheduled = now.AddMinutes(1);
                    break;
                case ExecutionType.Hourly:
                    scheduled = now.AddHours(1);
                    break;
                case ExecutionType.Daily:
                    scheduled = now.AddDays(1);
                    break;
                case ExecutionType.Weekly:
                    scheduled = now.AddDays(7);
                    break;
                case ExecutionType.Monthly:
                    scheduled = now.AddMonths(1);
                    break;
                case ExecutionType.Yearly:
                    scheduled = now.AddYears(1);
                    break;
                default:
                    return -1;
            }

            var interval = scheduled.Subtract(now);
            return interval.TotalMilliseconds;
        }

        public PeriodicSchedules(int hour, int minute, int second, ExecutionType executionType) : this(hour,
            minute,
            second,
            executionType,
            new CurrentTime())
        {
        }

        /// <summary>
        /// Combines today's date from the supplied clock with the given time of day; if that time
        /// has already passed today, the main constructor rolls it forward. TimeOnly throws for an
        /// out-of-range hour, minute or second.
        /// </summary>
        public PeriodicSchedules(int hour, int minute, int second, ExecutionType executionType, ICurrentTime currentTime)
            : this(new DateTime(DateOnly.FromDateTime(currentTime.GetCurrentDateTime()), new TimeOnly(hour, minute, second)),
            executionType,
            currentTime)
        {
        }

        public PeriodicSchedules(int year, int month, int day, int hour, int minute, int second, ExecutionType executionType) 
            :this(new DateTime(year,
                                  month,
                                  day,
                                  hour,
                                  minute,
                                  second),
                    executionType, 
                    new CurrentTime())
        {
        }

        public PeriodicSchedules(int year, int month, int day, int hour, int minute, int second, ExecutionType executionType, ICurrentTime currentTime)
            : this(new DateTime(year,
                                    month,
                                    day,
                                    hour,
                                    minute,
                                    second),
                    executionType,
                    currentTime)
        {
        }

        public PeriodicSchedules(DateTime executionStartDate, ExecutionType executionType) : this(executionStartDate,
            executionType,
            new CurrentTime())
        {
        }

        public PeriodicSchedules(DateTime executionStartDate, ExecutionType executionType, ICurrentTime currentTime)
        {
            this.executionType = executionType;
            this.currentTime = currentTime;
            this.executionStartDate = executionStartDate;

            // A start exactly equal to now takes this branch, so the first run comes one full
            // period later rather than at once.
            if(currentTime.GetCurrentDateTime() >= executionStartDate)
                Interval = GetFixedStartDate(executionStartDate, currentTime.GetCurrentDateTime(), executionType)
                    .Subtract(currentTime.GetCurrentDateTime())
                    .TotalMilliseconds;
            else
                Interval = executionStartDate.Subtract(currentTime.GetCurrentDateTime()).TotalMilliseconds;
            // Enabling starts the countdown, so Interval must be set first.
            Enabled = true;
            base.Elapsed += PeriodicSchedules_Elapsed;
        }

        /// <summary>
        /// After each firing, the next wait is measured from the clock's time at that moment. Any
        /// delay in handling therefore shifts all later firings.
        /// A wake before the run is due waits for the rest and raises nothing.
        /// </summary>
        private void PeriodicSchedules_Elapsed(object sender, ElapsedEventArgs e)
        {
            DateTime now = currentTime.GetCurrentDateTime();
            if (now < executionStartDate)
            {
                Interval = executionStartDate.Subtract(now).TotalMilliseconds;
                return;
            }
            Interval = GetInterval(executionType, now);
            // Records the next due time, which the early-wake check above compares against.
            executionStartDate = now.AddMilliseconds(Interval);
            Elapsed?.Invoke(sender, e);
        }

        /// <summary>
        /// Steps the executionStartDate field forward by whole periods until it passes now, then
        /// returns it. For example, Hourly with a start of 08:00 and now 10:30 steps to 09:00,
        /// 10:00, then 11:00, giving a first wait of 30 minutes. Only the constructor calls it,
        /// when now is not before the start.
        /// </summary>
        private DateTime GetFixedStartDate(DateTime executionStart, DateTime now, ExecutionType executionType)
        {
            if (executionStartDate > now)
                throw new Exception("now can't be smaller then the execution date ");

            while (executionStartDate <= now)
            {
                executionStartDate = executionStartDate.AddMilliseconds(GetInterval(executionType, executionStartDate));
            }

            return executionStartDate;
        }
    }
}
