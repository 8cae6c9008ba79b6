/*
 * Starts, finds, activates and kills processes and windows, and opens URLs and Explorer. It also
 * runs command lines and files and reports instance and computer details.
 */
using System.Diagnostics;

namespace WelroLio.Core.Utility
{
	public interface IProcessUtility
	{
		void ActivateOtherInstance(Process[] processes);
		bool FindWindowAndBringItToForeground(string windowTitle);
		bool FindWindowAndMakeItTopMost(string windowTitle);
		bool FindDialogAndCancelIt(string windowTitle);
		void LaunchProcess(string processPath);
		void LaunchToolsApp(string appName);
		void LaunchUrl(string url);
		void SetForegroundWindow(Process process);
		void QuitApplication();
		bool IsAnotherInstanceRunning();
		void ActivateCurrentProcess();
		bool HasProcessNamed(string processName);
		/// <summary>
		/// Returns a string rather than a bool.
		/// </summary>
		string KillProcessByName(string processName);
		string ComputerName { get; }
		void LaunchExplorerToFilePath(string filePath);
		void LaunchExplorerToFolderPath(string folderPath);
		/// <summary>
		/// Returns a nullable bool, so callers must also handle a null outcome. outOfProcess
		/// defaults to true and commandTimeoutMs to 0.
		/// </summary>
		bool? ExecCommandLine(string commandLine, bool outOfProcess = true, int commandTimeoutMs = 0);
		bool ExecFileOutOfProcess(string filePath);
		bool? ExecProcess(string filePath, string commandParameter = null, bool outOfProcess = true, int commandTimeoutMs = 0);
		/// <summary>
		/// Returns an int, unlike the nullable-bool ExecProcess and ExecCommandLine.
		/// </summary>
		int ExecProcessRedirectOutput(string processPath, string args);
		string GetEntryProcessFilePath();
	}
}
