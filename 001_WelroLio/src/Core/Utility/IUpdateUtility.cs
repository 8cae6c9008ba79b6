/*
 * Checks for updates, with a flag that forces the check.
 */
namespace WelroLio.Core.Utility
{
	public interface IUpdateUtility
	{
		void CheckForUpdates(bool forceCheck);
	}
}
