/*
 * Reads string values from the local machine and current user hives and exposes program files
 * paths. It also returns a name map of installed apps and pairs a readability check with a long
 * read of one specific key.
 */
using System.Collections.Generic;

namespace WelroLio.Core.Utility
{
	public interface IRegistryUtility
	{
		string GetLocalMachineStringValue(string keyName, string valueName);
		string GetCurrentUserStringValue(string keyName, string valueName);
		string ProgramFilesFilePath { get; }
		string ProgramFilesX86FilePath { get; }
		bool CanUserReadTimeTrapperRegistryKey();
		long ReadTimeTrapperRegistryKey();
		IDictionary<string, string> ListOfInstalledApps { get; }
	}
}
