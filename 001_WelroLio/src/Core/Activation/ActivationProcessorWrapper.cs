/*
 * Wraps a native registration library. The constructor writes the library out from an embedded
 * resource to a file next to the application, under the name that every DllImport here loads. Each
 * public method gets the license or trial file path from the app file utility and passes it to the
 * matching native export, then turns status codes or callback values into .NET results. For
 * callback-based exports, the result is read from a captured local after the native call returns.
 * DeleteActivationTempFiles removes the written library file.
 */
using System;
using System.Runtime.InteropServices;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Activation
{
    [InjectedSingleton]
    public class ActivationProcessorWrapper : IActivationProcessorWrapper
    {
        /// <summary>
        /// File name under which the embedded library is written and from which every DllImport
        /// below loads. DeleteActivationTempFiles deletes the same name relative to the
        /// application.
        /// </summary>
        public const string DllName = @"temp.bin";
        /// <summary>
        /// Status the native store call returns on success; any other value maps to false.
        /// </summary>
        private const int SuccessStatus = 1;

        private readonly IFileUtility _fileUtility;
        private readonly IAppFileUtility _appFileUtility;

        [DllImport(DllName)]
        private static extern int GetActivationCode(System.Text.StringBuilder activationCode);

        [DllImport(DllName, CharSet = CharSet.Auto)]
        private static extern void IsComputerRegistered([MarshalAs(UnmanagedType.LPWStr)] string activationFileName, RegistrationIsRegisteredCallbackProc callback);

        [DllImport(DllName, CharSet = CharSet.Auto)]
        private static extern int StoreComputerActivationCode([MarshalAs(UnmanagedType.LPWStr)] string activationFileName);

        [DllImport(DllName, CharSet = CharSet.Auto)]
        private static extern int GetTrialTimeRemaining([MarshalAs(UnmanagedType.LPWStr)] string trialFileName);

        [DllImport(DllName, CharSet = CharSet.Auto)]
        private static extern int BeginTrial([MarshalAs(UnmanagedType.LPWStr)] string trialFileName, Int32 trialTime);

        [DllImport(DllName, CharSet = CharSet.Auto)]
        private static extern void DecodeResponse(IntPtr response, IntPtr activationCode, IntPtr serialNumber, [MarshalAs(UnmanagedType.LPWStr)] string registrationFileName, RegistrationDecodeResponseCallbackProc callback);

        public ActivationProcessorWrapper(IFileUtility fileUtility, IAppFileUtility appFileUtility, IResourceWriter resourceWriter)
        {
            _fileUtility = fileUtility;
            _appFileUtility = appFileUtility;
            // Runs before any native method can be called on this instance, because the imports
            // resolve against the file written here.
            WriteDllToDisk(resourceWriter);
        }

        private static void WriteDllToDisk(IResourceWriter resourceWriter)
        {
            resourceWriter.WriteEmbeddedResourceNextToApp(@"WelroLio.Resources.RegistrationProcessor.dll",
                DllName);
        }

        public string GetComputerActivationCode()
        {
            // Native code fills this caller-owned buffer, which has a capacity of 256 characters.
            // A return of 0 or below is treated as failure and throws ApplicationException.
            var buffer = new System.Text.StringBuilder(256);
            int result = GetActivationCode(buffer);
            if (result <= 0)
            {
                throw new ApplicationException("Could not determine activation code.");
            }
            return buffer.ToString();
        }

        public RegisteredResults IsComputerRegistered()
        {
            // Stays NotRegistered if the callback never fires. Otherwise it becomes the native int
            // cast to RegisteredResults.
            var registeredResult = RegisteredResults.NotRegistered;
            IsComputerRegistered(GetLicenseFilePath(), delegate(int result) { registeredResult = (RegisteredResults)result; });
            return registeredResult;
        }

        private string GetLicenseFilePath()
        {
            return _appFileUtility.GetLicenseFilePath();
        }

        public bool StoreComputerActivationCode()
        {
            var licenseFilePath = GetLicenseFilePath();
            // Only the exact SuccessStatus of 1 counts as stored; for example, both 0 and 2 give
            // false.
            return StoreComputerActivationCode(licenseFilePath) == SuccessStatus;
        }

        public int GetTrialTimeRemaining()
        {
            return GetTrialTimeRemaining(_appFileUtility.GetTrialDataFilePath());
        }

        public bool BeginTrial()
        {
            string trialFilePath = _appFileUtility.GetTrialDataFilePath();
            // Passes a fixed trial time of 30. Convert.ToBoolean maps any nonzero native result to
            // true, and only then is the trial file hidden.
            bool success = Convert.ToBoolean(BeginTrial(trialFilePath, 30));
            if (success)
            {
                _fileUtility.HideFile(trialFilePath);
            }
            return success;
        }

        public void DeleteActivationTempFiles()
        {
            // Resolves the same DllName that the constructor wrote next to the application and
            // deletes that file.
            string tempRegistrationProcessorDllFilePath = _fileUtility.GetPathRelativeToApp(DllName);
            _fileUtility.DeleteFile(tempRegistrationProcessorDllFilePath);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void RegistrationIsRegisteredCallbackProc(int result);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void RegistrationDecodeResponseCallbackProc(bool cryptoStatusOK, int result);

        public bool DecodeResponse(string response, string activationCode, string serialNumber, out int webResult)
        {
            // If the callback does not run, these defaults are returned: false and a web result of
            // -1.
            var success = false;
            int localResult = -1;
            // The three input strings are copied as ANSI text into unmanaged memory here. The
            // license path is marshalled as a wide string by the import attribute instead.
            IntPtr pResponse = Marshal.StringToHGlobalAnsi(response);
            IntPtr pActivationCode = Marshal.StringToHGlobalAnsi(activationCode);
            IntPtr pSerialNumber = Marshal.StringToHGlobalAnsi(serialNumber);
            string licensePath = GetLicenseFilePath();
            DecodeResponse(pResponse, pActivationCode, pSerialNumber, licensePath, delegate(bool cryptoStatusOk, int result)
            {
                success = cryptoStatusOk;
                localResult = result;
            });
            webResult = localResult;
            return success;
        }
    }
}
