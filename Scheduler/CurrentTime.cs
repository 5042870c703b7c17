/*
 * Supplies the scheduler's clock by returning the local system time, DateTime.Now, on every call.
 */
using System;

namespace Scheduler
{
    public class CurrentTime : ICurrentTime
    {
        public CurrentTime()
        {
            
        }
        public DateTime GetCurrentDateTime()
        {
            return DateTime.Now;
        }
    }
}
