/*
 * Reads string and numeric values from the Windows registry. Local machine strings are read with
 * the managed Registry API first; when that finds no key, P/Invoke calls open the key in the
 * 64-bit view instead. The program files paths are read once and cached in fields. The
 * TimeTrapperRegKey value comes from a Local Settings path under Classes Root or from the local
 * machine hive, depending on the OS version, and installed applications are listed from an
 * uninstall key.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;
using WelroLio.Core.Config;

namespace WelroLio.Core.Utility
{
    [InjectedSingleton]
    public class RegistryUtility : IRegistryUtility
    {
        /// <summary>
        /// These are combined as the access mask for RegOpenKeyEx, asking for query rights in the
        /// 64-bit registry view.
        /// </summary>
        private const int KEY_WOW64_64KEY = 0x0100;
        private const int KEY_QUERY_VALUE = 0x0001;
        private static readonly UIntPtr HKEY_LOCAL_MACHINE = new UIntPtr(0x80000002u);
        private const string TimeTrapperRegKey = "Software\\X-Rite\\Time";
        private const string UninstallRegKey64 = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall"; 
        private const string UninstallRegKey32 = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

        [DllImport("advapi32.dll", EntryPoint = "RegOpenKeyEx")]
        public static extern int RegOpenKeyEx(UIntPtr hKey, string subKey, uint options, int sam,
            out IntPtr phkResult);

        [DllImport("advapi32.dll")]
        private static extern int RegQueryValueEx(IntPtr hKey, string lpValueName, int lpReserved,
            out uint lpType, StringBuilder lpData, ref uint lpcbData);

        public string GetLocalMachineStringValue(string keyName, string valueName)
        {
            // OpenSubKey returns null when the key is absent from the view this process sees, and
            // the fallback then looks again in the 64-bit view.
            RegistryKey rk = Registry.LocalMachine.OpenSubKey(keyName);
            if (rk == null)
            {
                return ReadRegKey(keyName, valueName);
            }
            object timeTrapperRegKeyValue = rk.GetValue(valueName);
            // A value that is missing or is not a string gives null.
            return timeTrapperRegKeyValue as string;
        }

        public string GetCurrentUserStringValue(string keyName, string valueName)
        {
            RegistryKey keys = Registry.CurrentUser.OpenSubKey(keyName);
            if (keys == null)
            {
                // There is no 64-bit fallback here, so a missing current user key simply gives
                // null.
                return null;
            }
            object currentUserValue = keys.GetValue(valueName);
            return currentUserValue as string;
        }

        private static string ReadRegKey(string keyName, string valueName)
        {
            // This is a two-call query. The first call, with a size of zero, reports the needed
            // byte count in lpcb. That count is capped at the builder's capacity of 1024, and the
            // second call fills lpData.
            uint lpcb = 0;
            StringBuilder lpData = new StringBuilder(1024);
            string retVal = null;

            try
            {
                IntPtr hKey;
                RegOpenKeyEx(HKEY_LOCAL_MACHINE, keyName, 0, KEY_WOW64_64KEY | KEY_QUERY_VALUE, out hKey);

                uint tmp;
                RegQueryValueEx(hKey, valueName, 0, out tmp, lpData, ref lpcb);
                lpcb = Math.Min(lpcb, (uint)lpData.Capacity);
                RegQueryValueEx(hKey, valueName, 0, out tmp, lpData, ref lpcb);

                // If neither call writes data, the builder is still empty and this returns an
                // empty string. Null comes back only when an exception is thrown.
                retVal = lpData.ToString();
            }
            catch
            {
                return null;
            }

            return retVal;
        }

        private string _programFilesFilePath;
        public string ProgramFilesFilePath
        {
            get
            {
                // The ?? caches any non-null result, including an empty string, so after one
                // non-null read the registry is not read again.
                return _programFilesFilePath ??
                       (_programFilesFilePath = ReadRegKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion", "ProgramFilesDir"));
            }
        }

        private string _programFilesX86FilePath;
        public string ProgramFilesX86FilePath
        {
            get
            {
                if (_programFilesX86FilePath == null)
                {
                    _programFilesX86FilePath = ReadRegKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion", "ProgramFilesDir (x86)");
                    // A null or empty (x86) value falls back to the plain program files path, and
                    // that path is what gets cached.
                    if (string.IsNullOrEmpty(_programFilesX86FilePath))
                    {
                        _programFilesX86FilePath = ProgramFilesFilePath;
                    }
                }
                return _programFilesX86FilePath;
            }
        }

        private static bool HasCurrentUserLocalSettings
        {
            get
            {
                Version environmentVersion = Environment.OSVersion.Version;
                // True for OS version 6.1 and later: 6.0 gives false, while 6.1 and 10.0 give
                // true.
                return environmentVersion.Major > 6 || (environmentVersion.Major == 6 && environmentVersion.Minor >= 1);
            }
        }

        public bool CanUserReadTimeTrapperRegistryKey()
        {
            // On 6.1 and later this returns true without touching the registry.
            if (HasCurrentUserLocalSettings)
            {
                // Local Settings is easier to get to
                return true;
            }

            try
            {
                RegistryKey tsKey = Registry.LocalMachine.OpenSubKey(TimeTrapperRegKey);
                if (tsKey == null)
                {
                    return false;
                }
                // GetAccessControl throws if the key's ACL cannot be read. The catch turns that,
                // and any failure to open the key, into false.
                tsKey.GetAccessControl();
                return true;
            }
            catch
            {
                return false;
            }
        }

        public long ReadTimeTrapperRegistryKey()
        {
            object registryValue;

            if (HasCurrentUserLocalSettings)
            {
                // Local Settings is easier to get to
                registryValue = Registry.GetValue("HKEY_CLASSES_ROOT\\Local Settings\\" + TimeTrapperRegKey + "\\PCM", "Temporal Shift", -1);
            }
            else
            {
                RegistryKey tsKey = Registry.LocalMachine.OpenSubKey(TimeTrapperRegKey + "\\PCM");
                if (tsKey == null)
                {
                    // Only this branch reports a missing key as -1.
                    return -1;
                }
                registryValue = tsKey.GetValue("Temporal Shift");
            }

            // Only a QWORD value comes back as long. A DWORD arrives as int and also gives -2.
            if (!(registryValue is long))
            {
                return -2;
            }

            return (long)registryValue;
        }

        public IDictionary<string, string> ListOfInstalledApps
        {
            get
            {
                var aplist = new Dictionary<string, string>();
                // The 32-bit key is read only when the 64-bit path cannot be opened, and the two
                // lists are never merged.
                RegistryKey rk = Registry.LocalMachine.OpenSubKey(UninstallRegKey64) ?? Registry.LocalMachine.OpenSubKey(UninstallRegKey32);
                if (rk == null)
                {
                    return aplist;
                }
                foreach (String skName in rk.GetSubKeyNames())
                {
                    RegistryKey sk = rk.OpenSubKey(skName);
                    if (sk == null)
                    {
                        // A subkey that cannot be opened ends the scan early and returns what has
                        // been gathered so far.
                        return aplist;
                    }
                    var uninstallerLocation = (string)sk.GetValue("UninstallString");
                    if (uninstallerLocation != null)
                    {
                        // Subkeys without an UninstallString are skipped, and the subkey name is
                        // the dictionary key.
                        aplist.Add(skName, uninstallerLocation);
                    }
                }
                return aplist;
            }
        }
    }
}
