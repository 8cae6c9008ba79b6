/*
 * Synchronises the process PATH with the machine PATH, and reads an environment variable from user
 * or system scope.
 */
namespace WelroLio.Core.Utility
{
	public interface IEnvironmentVarUtility
	{
		void SyncProcessPathToMachinePath();
		string GetUserOrSystemEnvironmentVar(string varName);
	}
}
