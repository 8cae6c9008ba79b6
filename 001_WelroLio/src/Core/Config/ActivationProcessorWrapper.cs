/*
 * Wraps a native registration library called through P/Invoke with the Cdecl convention, turning
 * its integer returns and callbacks into .NET values. Each license or trial call is given a file
 * path from the app file utility, so the native side reads and writes those files. The two
 * callback-based functions report results through lambdas that write into locals, and those locals
 * are read right after the native call returns.
 */
using System.Runtime.InteropServices;
using System.Text;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Config
{
	[InjectedSingleton]
	public class ActivationProcessorWrapper : IActivationProcessorWrapper
	{
		private const string DllName = "RegistrationProcessor.dll";
		/// <summary>
		/// The store call counts as successful only when the native return equals exactly this
		/// value.
		/// </summary>
		private const int SuccessStatus = 1;

		private readonly IFileUtility _fileUtility;
		private readonly IAppFileUtility _appFileUtility;

		public ActivationProcessorWrapper(IFileUtility fileUtility, IAppFileUtility appFileUtility) {
			_fileUtility = fileUtility;
			_appFileUtility = appFileUtility;
		}

		[DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
		static extern int GetActivationCode(StringBuilder activationCode);
		
		public string GetComputerActivationCode() {
			// Native code writes the code into this buffer, which has a capacity of 256
			// characters. The return value, not the text, signals success, and zero or a negative
			// value throws.
			var activationCode = new StringBuilder(256);
			var result = GetActivationCode(activationCode);
			if (result <= 0) {
				throw new System.ApplicationException("Could not determine activation code.");
			}
			return activationCode.ToString();
		}

		[DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto)]
		private static extern void IsComputerRegistered([MarshalAs(UnmanagedType.LPWStr)] string activationFileName, RegistrationIsRegisteredCallbackProc callback);

		public RegisteredResults IsComputerRegistered() {
			// Stays NotRegistered unless the native code invokes the callback during the call,
			// because the value is read immediately afterward.
			var result = RegisteredResults.NotRegistered;
			IsComputerRegistered(GetLicenseFilePath(), r => result = (RegisteredResults)r);
			return result;
		}

		public string GetLicenseFilePath() {
			return _appFileUtility.GetLicenseFilePath();
		}

		[DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto)]
		private static extern int StoreComputerActivationCode([MarshalAs(UnmanagedType.LPWStr)] string activationFileName);

		public bool StoreComputerActivationCode() {
			var licenseFilePath = GetLicenseFilePath();
			return StoreComputerActivationCode(licenseFilePath) == SuccessStatus;
		}

		[DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto)]
		private static extern int GetTrialTimeRemaining([MarshalAs(UnmanagedType.LPWStr)] string trialFileName);
		public int GetTrialTimeRemaining() {
			return GetTrialTimeRemaining(_appFileUtility.GetTrialDataFilePath());
		}

		[DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto)]
		private static extern int BeginTrial([MarshalAs(UnmanagedType.LPWStr)] string trialFileName, int trialTime);
		public bool BeginTrial() {
			var trialDataFile = _appFileUtility.GetTrialDataFilePath();
			// Convert.ToBoolean treats any nonzero native return as success; on success the trial
			// data file is marked hidden.
			var ok = System.Convert.ToBoolean(BeginTrial(trialDataFile, 30));
			if (ok) {
				_fileUtility.HideFile(trialDataFile);
			}
			return ok;
		}

		[DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto)]
		private static extern void DecodeResponse(System.IntPtr response, System.IntPtr activationCode, System.IntPtr serialNumber, [MarshalAs(UnmanagedType.LPWStr)] string registrationFileName, RegistrationDecodeResponseCallbackProc callback);

		public bool DecodeResponse(string response, string activationCode, string serialNumber, out int webResult) {
			var success = false;
			// If the callback never runs, the caller sees -1 in webResult and false as the return
			// value.
			var localResult = -1;
			// These three strings are copied to unmanaged memory as ANSI bytes, while the license
			// path is passed as a wide string through LPWStr marshalling.
			var pResponse = Marshal.StringToHGlobalAnsi(response);
			var pActivationCode = Marshal.StringToHGlobalAnsi(activationCode);
			var pSerialNumber = Marshal.StringToHGlobalAnsi(serialNumber);
			var licenseFilePath = GetLicenseFilePath();

			// The finally block frees all three buffers even if the native call throws; the path
			// string is marshalled by the runtime and needs no manual freeing.
			try {
				DecodeResponse(pResponse, pActivationCode, pSerialNumber, licenseFilePath, (cryptoStatusOk, result) => {
					success = cryptoStatusOk;
					localResult = result;
				});
			}
			finally {
				Marshal.FreeHGlobal(pResponse);
				Marshal.FreeHGlobal(pActivationCode);
				Marshal.FreeHGlobal(pSerialNumber);
			}
			webResult = localResult;
			return success;
		}

		/// <summary>
		/// Cdecl matches the imports so that native code can call these delegates back.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		delegate void RegistrationIsRegisteredCallbackProc(int result);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		delegate void RegistrationDecodeResponseCallbackProc(bool cryptoStatusOK, int result);
	}
}
