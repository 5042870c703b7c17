/*
 * Lets the scheduler read the time from a replaceable clock source.
 */
using System;

namespace Scheduler
{
    public interface ICurrentTime
    {
        DateTime GetCurrentDateTime();
    }
}
