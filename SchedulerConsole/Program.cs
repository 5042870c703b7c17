/*
 * Starts a daily PeriodicSchedules timer first due one minute from now, prints a timestamped tick
 * on each Elapsed event, and runs until Enter is pressed.
 */
using System;
using Scheduler;

namespace SchedulerConsole {
    class Program {
        static void Main(string[] args) {
            DateTime nxtOccurrence = DateTime.Now.AddMinutes(1);
            PeriodicSchedules scheduler = new PeriodicSchedules(nxtOccurrence, PeriodicSchedules.ExecutionType.Daily);
            scheduler.Elapsed += new System.Timers.ElapsedEventHandler(scheduler_Elapsed);
            scheduler.Enabled = true;
            Console.ReadLine();
        }

        /// <summary>
        /// Takes plain EventArgs, which still binds to ElapsedEventHandler through delegate
        /// parameter contravariance.
        /// </summary>
        static void scheduler_Elapsed(object sender, EventArgs e) {
            Console.WriteLine(DateTime.Now.ToLongTimeString() + " Tick!!!!");
        }

    }
}
