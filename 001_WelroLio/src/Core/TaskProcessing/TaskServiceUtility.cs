/*
 * Builds and registers Windows Task Scheduler tasks. CreateTask assembles a task definition whose
 * single trigger comes from CreateTriggerFromFrequency and whose action runs the given file from
 * its own folder, then registers it in the root folder under the task name. The trigger type
 * follows the TimeInterval, and the modifier means hours, a DayOfWeek number or a day of the
 * month. Failures while building or registering are logged and reported as false rather than
 * thrown.
 */
using System;
using Microsoft.Win32.TaskScheduler;
using WelroLio.Core.Utility;

namespace WelroLio.Core.TaskProcessing
{
    public class TaskServiceUtility : ITaskServiceUtility
    {
        private readonly IDateTimeUtility _dateTimeUtility;
        private readonly IFileUtility _fileUtility;
        private readonly ILogger _logger;

        public TaskServiceUtility(IDateTimeUtility dateTimeUtility, IFileUtility fileUtility, ILogger logger)
        {
            _dateTimeUtility = dateTimeUtility;
            _fileUtility = fileUtility;
            _logger = logger;
        }

        /// <summary>
        /// The interactive-token logon type runs the task in the logged-on user's interactive
        /// session. The working directory is the parent folder of filePath, so relative paths used
        /// by the program resolve next to it.
        /// </summary>
        public bool CreateTask(string taskName, string filePath, TimeInterval interval, int intervalModifier, string appParameter)
        {
            using (var taskService = new TaskService())
            {
                try
                {
                    TaskDefinition task = taskService.NewTask();
                    task.RegistrationInfo.Description = taskName;
                    task.Principal.LogonType = TaskLogonType.InteractiveToken;

                    Trigger trigger = CreateTriggerFromFrequency(interval, intervalModifier);
                    task.Triggers.Add(trigger);

                    var executingFolder = _fileUtility.GetParentFullPath(filePath); 
                    task.Actions.Add(new ExecAction(filePath, appParameter, executingFolder));

                    taskService.RootFolder.RegisterTaskDefinition(taskName, task);
                }
                catch ( Exception ex )
                {
                    // Any exception, including the one thrown for an unknown interval or weekday,
                    // is caught here, logged with its details and turned into false. The success
                    // message is logged only after the task service has been disposed.
                    _logger.ErrorFormat("Error creating task. For security errors, make sure there's no task with the same name made by a different user.{0}{1}", Environment.NewLine, ex);
                    return false;
                }
            }

            _logger.InfoFormat("Successfully created task [{0} ({1})]", taskName, interval);
            return true;
        }

        /// <summary>
        /// Each trigger starts at the injected clock's current time, so daily, weekly and monthly
        /// runs keep the time of day at which the task was created. Hourly uses a time trigger that
        /// repeats every intervalModifier hours. Daily fires every day, weekly fires on the given
        /// weekday every week, and monthly fires on the given day of the month.
        /// </summary>
        private Trigger CreateTriggerFromFrequency(TimeInterval interval, int intervalModifier)
        {
            Trigger trigger;
            switch (interval)
            {
                case TimeInterval.Hourly:
                    trigger = new TimeTrigger();
                    var hours = new TimeSpan(intervalModifier, 0, 0);
                    trigger.Repetition.Interval = hours;
                    // A zero duration repeats the interval indefinitely, so a 6 hour interval
                    // keeps firing every 6 hours.
                    trigger.Repetition.Duration = TimeSpan.Zero; //Repeat indefinitely
                    break;
                case TimeInterval.Daily:
                    trigger = new DailyTrigger(1);
                    break;
                case TimeInterval.Weekly:
                    trigger = new WeeklyTrigger(ConvertToDaysOfTheWeek(intervalModifier), 1);
                    break;
                case TimeInterval.Monthly:
                    trigger = new MonthlyTrigger(intervalModifier);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            trigger.StartBoundary = _dateTimeUtility.Now;
            trigger.Enabled = true;

            // A failure to set StopAtDurationEnd is logged and ignored, and the trigger is still
            // returned.
            try
            {
                trigger.Repetition.StopAtDurationEnd = false;
            }
            catch ( Exception ex)
            {
                _logger.ErrorFormat("Exception setting interval, try to ignore: {0}", ex.Message);
            }

            return trigger;
        }

        /// <summary>
        /// Maps System.DayOfWeek numbers (Sunday 0 to Saturday 6) to the Task Scheduler library's
        /// day values by name; any number outside 0 to 6 throws ArgumentOutOfRangeException.
        /// </summary>
        private static DaysOfTheWeek ConvertToDaysOfTheWeek(int intervalModifier)
        {
            var day = (DayOfWeek)intervalModifier;
            switch (day)
            {
                case DayOfWeek.Monday:
                    return DaysOfTheWeek.Monday;
                case DayOfWeek.Tuesday:
                    return DaysOfTheWeek.Tuesday;
                case DayOfWeek.Wednesday:
                    return DaysOfTheWeek.Wednesday;
                case DayOfWeek.Thursday:
                    return DaysOfTheWeek.Thursday;
                case DayOfWeek.Friday:
                    return DaysOfTheWeek.Friday;
                case DayOfWeek.Saturday:
                    return DaysOfTheWeek.Saturday;
                case DayOfWeek.Sunday:
                    return DaysOfTheWeek.Sunday;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
