/*
 * Creates, checks and deletes scheduled tasks by task name. Both schedule methods take an hourly
 * interval and an optional app parameter that defaults to null.
 */
namespace WelroLio.Core.TaskProcessing
{
	public interface ITaskSchedulerUtility
	{
		bool ScheduleEntryProcessHourlyTask(string taskName, int hourlyInterval, string appParameter = null);
		bool ScheduleTask(string taskName, string filePath, int hourlyInterval, string appParameter = null);
		bool DoesTaskExist(string taskName);
		bool DeleteTask(string taskName);
	}
}
