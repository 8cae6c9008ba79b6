/*
 * Creates a named task for a file path from a TimeInterval, an integer modifier and an app
 * parameter, and returns a bool.
 */
namespace WelroLio.Core.TaskProcessing
{
	public interface ITaskServiceUtility
	{
		bool CreateTask(string taskName, string filePath, TimeInterval interval, int intervalModifier, string appParameter);
	}
}
