/*
 * Locks and unlocks files by path. Single unlocks return a bool, and a separate call covers all
 * files.
 */
namespace WelroLio.Core.Utility
{
	public interface IFileLockManager
	{
		void LockFile(string filePath);
		bool UnlockFile(string filePath);
		void UnlockAllFiles();
	}
}
