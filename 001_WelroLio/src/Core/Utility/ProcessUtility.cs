using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using WelroLio.Core.Config;

namespace WelroLio.Core.Utility
{
	/// <summary>
	/// Starts, finds, brings forward and stops processes and their windows.
	/// </summary>
	[InjectedSingleton]
	public class ProcessUtility : IProcessUtility
	{
		private const int SwRestore = 9;
		private const int WmCommand = 0x0111;
		private const int IdCancel = 2;
		private const uint SwpNoSize = 0x0001;
		private const uint SwpNoMove = 0x0002;
		private static readonly IntPtr HwndTopMost = new IntPtr(-1);
		private const string DialogWindowClass = "#32770";

		private readonly ILogger _logger;
		private readonly object _instanceLock = new object();
		private Mutex _instanceMutex;
		private bool? _isAnotherInstanceRunning;

		public ProcessUtility(ILogger logger)
		{
			_logger = logger;
		}

		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		private static extern IntPtr FindWindow(string className, string windowName);

		[DllImport("user32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool SetForegroundWindow(IntPtr hWnd);

		[DllImport("user32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool ShowWindow(IntPtr hWnd, int command);

		[DllImport("user32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool IsIconic(IntPtr hWnd);

		[DllImport("user32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool SetWindowPos(IntPtr hWnd, IntPtr insertAfter, int x, int y, int cx, int cy, uint flags);

		[DllImport("user32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool PostMessage(IntPtr hWnd, int message, IntPtr wParam, IntPtr lParam);

		public string ComputerName => Environment.MachineName;

		/// <summary>
		/// Brings forward the first of the given processes that is not this one.
		/// </summary>
		public void ActivateOtherInstance(Process[] processes)
		{
			var currentId = Process.GetCurrentProcess().Id;
			var other = processes.FirstOrDefault(process => process.Id != currentId);
			if (other != null)
				SetForegroundWindow(other);
		}

		public bool FindWindowAndBringItToForeground(string windowTitle)
		{
			var handle = FindWindow(null, windowTitle);
			if (handle == IntPtr.Zero)
				return false;
			BringToForeground(handle);
			return true;
		}

		public bool FindWindowAndMakeItTopMost(string windowTitle)
		{
			var handle = FindWindow(null, windowTitle);
			return handle != IntPtr.Zero && SetWindowPos(handle, HwndTopMost, 0, 0, 0, 0, SwpNoMove | SwpNoSize);
		}

		/// <summary>
		/// Presses Cancel on the dialog box with the given title, as the user would.
		/// </summary>
		public bool FindDialogAndCancelIt(string windowTitle)
		{
			var handle = FindWindow(DialogWindowClass, windowTitle);
			return handle != IntPtr.Zero && PostMessage(handle, WmCommand, new IntPtr(IdCancel), IntPtr.Zero);
		}

		public void LaunchProcess(string processPath)
		{
			Process.Start(processPath);
		}

		/// <summary>
		/// The tool programs are installed beside the program as appName.exe.
		/// </summary>
		public void LaunchToolsApp(string appName)
		{
			var toolPath = Path.Combine(Path.GetDirectoryName(GetEntryProcessFilePath()) ?? string.Empty, appName + ".exe");
			if (!File.Exists(toolPath))
			{
				_logger.ErrorFormat("Tool application [{0}] was not found at [{1}]", appName, toolPath);
				return;
			}
			LaunchProcess(toolPath);
		}

		public void LaunchUrl(string url)
		{
			Process.Start(url);
		}

		public void SetForegroundWindow(Process process)
		{
			var handle = process.MainWindowHandle;
			if (handle != IntPtr.Zero)
				BringToForeground(handle);
		}

		public void QuitApplication()
		{
			var application = System.Windows.Application.Current;
			if (application != null)
				application.Shutdown();
			else
				Environment.Exit(0);
		}

		/// <summary>
		/// The first call claims this program's name for the session (a named mutex held while the program runs);
		/// the answer is true when another running instance already holds it.
		/// </summary>
		public bool IsAnotherInstanceRunning()
		{
			lock (_instanceLock)
			{
				if (!_isAnotherInstanceRunning.HasValue)
				{
					bool createdNew;
					_instanceMutex = new Mutex(true, GetInstanceMutexName(), out createdNew);
					_isAnotherInstanceRunning = !createdNew;
				}
				return _isAnotherInstanceRunning.Value;
			}
		}

		private string GetInstanceMutexName()
		{
			var entryPath = GetEntryProcessFilePath();
			return @"Local\" + Path.GetFileNameWithoutExtension(entryPath) + "-SingleInstance";
		}

		public void ActivateCurrentProcess()
		{
			SetForegroundWindow(Process.GetCurrentProcess());
		}

		public bool HasProcessNamed(string processName)
		{
			return Process.GetProcessesByName(processName).Length > 0;
		}

		/// <summary>
		/// Stops every process of that name. Returns the file path of the program stopped (so it can be started
		/// again later), or null when none could be stopped.
		/// </summary>
		public string KillProcessByName(string processName)
		{
			string killedProcessPath = null;
			foreach (var process in Process.GetProcessesByName(processName))
			{
				try
				{
					var processPath = process.MainModule != null ? process.MainModule.FileName : null;
					process.Kill();
					process.WaitForExit();
					killedProcessPath = killedProcessPath ?? processPath;
				}
				catch (Exception ex)
				{
					_logger.ErrorFormat("Could not stop process [{0}]: {1}", processName, ex);
				}
			}
			return killedProcessPath;
		}

		public void LaunchExplorerToFilePath(string filePath)
		{
			Process.Start("explorer.exe", "/select,\"" + filePath + "\"");
		}

		public void LaunchExplorerToFolderPath(string folderPath)
		{
			Process.Start("explorer.exe", "\"" + folderPath + "\"");
		}

		/// <summary>
		/// Runs the command line through the command interpreter; see ExecProcess for the result.
		/// </summary>
		public bool? ExecCommandLine(string commandLine, bool outOfProcess = true, int commandTimeoutMs = 0)
		{
			return ExecProcess("cmd.exe", "/c " + commandLine, outOfProcess, commandTimeoutMs);
		}

		public bool ExecFileOutOfProcess(string filePath)
		{
			return ExecProcess(filePath) == true;
		}

		/// <summary>
		/// Out of process: true once the process has started. In process: waits for it (at most commandTimeoutMs
		/// when that is above zero) and is true when it ended with exit code 0, false when it failed, null when
		/// it was still running at the timeout.
		/// </summary>
		public bool? ExecProcess(string filePath, string commandParameter = null, bool outOfProcess = true, int commandTimeoutMs = 0)
		{
			var startInfo = new ProcessStartInfo(filePath, commandParameter ?? string.Empty)
			{
				UseShellExecute = outOfProcess,
				CreateNoWindow = !outOfProcess,
				WindowStyle = ProcessWindowStyle.Hidden
			};
			try
			{
				using (var process = Process.Start(startInfo))
				{
					if (outOfProcess)
						return process != null;
					if (process == null)
						return false;
					var ended = commandTimeoutMs > 0 ? process.WaitForExit(commandTimeoutMs) : WaitForExit(process);
					if (!ended)
						return null;
					return process.ExitCode == 0;
				}
			}
			catch (Exception ex)
			{
				_logger.ErrorFormat("Could not run [{0} {1}]: {2}", filePath, commandParameter, ex);
				return false;
			}
		}

		private static bool WaitForExit(Process process)
		{
			process.WaitForExit();
			return true;
		}

		/// <summary>
		/// Runs the program, logs what it writes and returns its exit code (-1 when it could not be started).
		/// </summary>
		public int ExecProcessRedirectOutput(string processPath, string args)
		{
			var startInfo = new ProcessStartInfo(processPath, args ?? string.Empty)
			{
				UseShellExecute = false,
				CreateNoWindow = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true
			};
			try
			{
				using (var process = Process.Start(startInfo))
				{
					if (process == null)
						return -1;
					var errorText = process.StandardError.ReadToEndAsync();
					var outputText = process.StandardOutput.ReadToEnd();
					process.WaitForExit();
					_logger.DebugFormat("[{0} {1}] wrote: {2}{3}", processPath, args, outputText, errorText.Result);
					return process.ExitCode;
				}
			}
			catch (Exception ex)
			{
				_logger.ErrorFormat("Could not run [{0} {1}]: {2}", processPath, args, ex);
				return -1;
			}
		}

		public string GetEntryProcessFilePath()
		{
			var entryAssembly = Assembly.GetEntryAssembly();
			return entryAssembly != null ? entryAssembly.Location : Process.GetCurrentProcess().MainModule.FileName;
		}

		private static void BringToForeground(IntPtr handle)
		{
			if (IsIconic(handle))
				ShowWindow(handle, SwRestore);
			SetForegroundWindow(handle);
		}

		/// <summary>
		/// True on Windows 8 and 8.1 (NT 6.2 and 6.3).
		/// </summary>
		public static bool IsWindows8 => Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor >= 2;
	}
}
