/*
 * Schedules recurring runs of an executable through the injected task-service wrapper, and checks
 * for or deletes tasks by name directly through the Task Scheduler library. An hourly interval
 * number is read in one of two ways: as one of the defined TimeInterval values, or, up to 23, as a
 * number of hours between runs. Weekly and monthly schedules take their day from the injected
 * clock at the moment of scheduling. The interval and modifier then go to
 * ITaskServiceUtility.CreateTask, whose true or false result is passed back unchanged.
 */
using System;
using Microsoft.Win32.TaskScheduler;
using WelroLio.Core.Utility;

namespace WelroLio.Core.TaskProcessing
{
    public class TaskSchedulerUtility : ITaskSchedulerUtility
    {
        private readonly IProcessUtility _processUtility;
        private readonly IDateTimeUtility _dateTimeUtility;
        private readonly ITaskServiceUtility _taskServiceUtility;

        public TaskSchedulerUtility(IProcessUtility processUtility, IDateTimeUtility dateTimeUtility, ITaskServiceUtility taskServiceUtility)
        {
            _processUtility = processUtility;
            _dateTimeUtility = dateTimeUtility;
            _taskServiceUtility = taskServiceUtility;
        }

        /// <summary>
        /// Uses the path returned by the process utility as the file to run, with appParameter as
        /// its arguments.
        /// </summary>
        public bool ScheduleEntryProcessHourlyTask(string taskName, int hourlyInterval, string appParameter = null)
        {
            var processFilePath = _processUtility.GetEntryProcessFilePath();
            return ScheduleTask(taskName, processFilePath, hourlyInterval, appParameter);
        }

        public bool ScheduleTask(string taskName, string filePath, int hourlyInterval, string appParameter = null)
        {
            // A value equal to a defined TimeInterval is used as that frequency with modifier 0,
            // so only other values count as a number of hours.
            if (Enum<TimeInterval>.IsDefined(hourlyInterval))
            {
                var frequency = (TimeInterval) hourlyInterval;
                return ScheduleTask(taskName, filePath, frequency, 0, appParameter);
            }

            if (hourlyInterval > 23)
            {
                throw new ArgumentOutOfRangeException("hourlyInterval", "Hourly interval cannot be greater than 23, and not be a standard interval like daily.");
            }
            // A value not defined in TimeInterval and at most 23 becomes hourly repetition with
            // that hour count, e.g. 6 (if not a defined value) gives a run every 6 hours.
            return ScheduleTask(taskName, filePath, TimeInterval.Hourly, hourlyInterval, appParameter);
        }

        private bool ScheduleTask(string taskName, string filePath, TimeInterval interval, int intervalModifier, string appParameter)
        {
            // Weekly tasks run on today's weekday (DayOfWeek numbering, Sunday is 0). Monthly
            // tasks run on today's day of the month capped at 28, so a task set up on the 31st
            // runs on the 28th, a day that exists in every month.
            if (interval == TimeInterval.Weekly)
            {
                var now = _dateTimeUtility.Now;
                intervalModifier = (int)now.DayOfWeek;
            }
            else if ( interval == TimeInterval.Monthly )
            {
                var trueMonthlyModifier = Math.Min(28,_dateTimeUtility.Now.Day );
                intervalModifier = trueMonthlyModifier;
            }

            var result = _taskServiceUtility.CreateTask(taskName, filePath, interval, intervalModifier, appParameter);
            return result;

        }

        public bool DoesTaskExist(string taskName)
        {
            using ( var taskService = new TaskService() )
            {
                var task = taskService.FindTask(taskName, true);
                return ( task != null);
            }
        }

        /// <summary>
        /// Returns false without deleting when no task with this name is found; otherwise deletes
        /// it by name from the root folder and returns true.
        /// </summary>
        public bool DeleteTask(string taskName)
        {
            using (var taskService = new TaskService())
            {
                var task = taskService.FindTask(taskName, true);
                if ( task == null )
                {
                    return false;
                }

                taskService.RootFolder.DeleteTask(taskName);
                return true;
            }
        }
    }
}
