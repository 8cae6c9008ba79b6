/*
 * Reads the current user's Internet Explorer proxy settings and asks WinHTTP which proxy a PAC
 * script picks for a URL, through P/Invoke declarations in a nested class. ShouldUseProxyPacFile
 * reports whether an auto-config script URL is set. GetProxyListForUrlUsingPac opens a WinHTTP
 * session, runs that script for the destination, closes the session and returns the proxy string;
 * on failure it logs the problem and returns null.
 */
namespace WelroLio.Core.Network
{
    using System;
    using System.Runtime.InteropServices;
    using Config;
    using Utility;

// ReSharper disable InconsistentNaming
    [InjectedSingleton]
    public class ProxyPacParser : IProxyPacParser
    {
        /// <summary>
        /// Holds the P/Invoke signatures, constants and structs for the WinHTTP API. Names follow
        /// the native headers, and the struct field order must match the native layouts for
        /// marshalling to work.
        /// </summary>
        private static class Win32Api
        {
            public const int WINHTTP_ACCESS_TYPE_DEFAULT_PROXY = 0;
            public const int WINHTTP_ACCESS_TYPE_NO_PROXY = 1;
            public const int WINHTTP_ACCESS_TYPE_NAMED_PROXY = 3;

            public const int WINHTTP_AUTOPROXY_AUTO_DETECT = 0x00000001;
            public const int WINHTTP_AUTOPROXY_CONFIG_URL = 0x00000002;
            public const int WINHTTP_AUTOPROXY_RUN_INPROCESS = 0x00010000;
            public const int WINHTTP_AUTOPROXY_RUN_OUTPROCESS_ONLY = 0x00020000;

            public const int WINHTTP_AUTO_DETECT_TYPE_DHCP = 0x00000001;
            public const int WINHTTP_AUTO_DETECT_TYPE_DNS_A = 0x00000002;

            /// <summary>
            /// Evaluates the auto-proxy options for the URL and fills the proxy info; returns false
            /// on failure.
            /// </summary>
            [DllImport("winhttp.dll", CharSet = CharSet.Unicode, SetLastError = true)]
            public static extern bool WinHttpGetProxyForUrl(
                IntPtr hSession,
                string lpcwszUrl,
                ref WINHTTP_AUTOPROXY_OPTIONS pAutoProxyOptions,
                ref WINHTTP_PROXY_INFO pProxyInfo);

            /// <summary>
            /// Opens the WinHTTP session handle used for the proxy lookup; it must be released with
            /// WinHttpCloseHandle.
            /// </summary>
            [DllImport("winhttp.dll", CharSet = CharSet.Unicode, SetLastError = true)]
            public static extern IntPtr WinHttpOpen(
                string pwszUserAgent,
                int dwAccessType,
                IntPtr pwszProxyName,
                IntPtr pwszProxyBypass,
                int dwFlags);

            [DllImport("winhttp.dll", CharSet = CharSet.Unicode, SetLastError = true)]
            public static extern bool WinHttpCloseHandle(IntPtr hInternet);

            #region GetIeProxy

            /// <summary>
            /// Fills the struct with the current user's proxy settings, including any auto-config
            /// script URL.
            /// </summary>
            [DllImport("winhttp.dll", SetLastError = true)]
            public static extern bool WinHttpGetIEProxyConfigForCurrentUser(
                ref WINHTTP_CURRENT_USER_IE_PROXY_CONFIG pProxyConfig);

            [DllImport("kernel32.dll")]
            public static extern int GetLastError();

            #endregion

            /// <summary>
            /// dwFlags selects how the proxy is found; lpszAutoConfigUrl is the script location
            /// used when the config-URL flag is set.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            public struct WINHTTP_AUTOPROXY_OPTIONS
            {
                [MarshalAs(UnmanagedType.U4)] public int dwFlags;
                [MarshalAs(UnmanagedType.U4)] public int dwAutoDetectFlags;
                public string lpszAutoConfigUrl;
                public IntPtr lpvReserved;
                [MarshalAs(UnmanagedType.U4)] public int dwReserved;
                public bool fAutoLoginIfChallenged;
            }

            /// <summary>
            /// lpszProxy receives the proxy list that the script chose.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            public struct WINHTTP_PROXY_INFO
            {
                [MarshalAs(UnmanagedType.U4)] public int dwAccessType;
                public string lpszProxy;
                public string lpszProxyBypass;
            }

            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            public struct WINHTTP_CURRENT_USER_IE_PROXY_CONFIG
            {
                public bool fAutoDetect;
                public string lpszAutoConfigUrl;
                public string lpszProxy;
                public string lpszProxyBypass;
            }
        }
// ReSharper restore InconsistentNaming

        private readonly ILogger _logger;

        public ProxyPacParser(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Returns true only when a non-empty auto-config URL is set; the auto-detect setting is
        /// not consulted.
        /// </summary>
        public bool ShouldUseProxyPacFile(out string pacUri)
        {
            Win32Api.WINHTTP_CURRENT_USER_IE_PROXY_CONFIG proxyConfigCur = GetIEProxySettings();
            pacUri = proxyConfigCur.lpszAutoConfigUrl;
            return !string.IsNullOrEmpty(pacUri);
        }

        private static Win32Api.WINHTTP_CURRENT_USER_IE_PROXY_CONFIG GetIEProxySettings()
        {
            var proxyConfigCur = new Win32Api.WINHTTP_CURRENT_USER_IE_PROXY_CONFIG();
            // Callers use only the filled-in struct.
            Win32Api.WinHttpGetIEProxyConfigForCurrentUser(ref proxyConfigCur);
            return proxyConfigCur;
        }

        public string GetProxyListForUrlUsingPac(string destinationUrl, string pacUri)
        {
            try
            {
                // "User" is the user agent string; the default access type makes the session
                // itself use the default proxy settings.
                IntPtr hSession = Win32Api.WinHttpOpen("User", Win32Api.WINHTTP_ACCESS_TYPE_DEFAULT_PROXY,
                    IntPtr.Zero, IntPtr.Zero, 0);

                var options = new Win32Api.WINHTTP_AUTOPROXY_OPTIONS();
                var proxyInfo = new Win32Api.WINHTTP_PROXY_INFO();

                // dwFlags carries only the config-URL bit, so the script at pacUri is the one that
                // gets evaluated.
                options.dwFlags = Win32Api.WINHTTP_AUTOPROXY_CONFIG_URL;
                options.dwAutoDetectFlags = Win32Api.WINHTTP_AUTO_DETECT_TYPE_DHCP | Win32Api.WINHTTP_AUTO_DETECT_TYPE_DNS_A;
                options.lpszAutoConfigUrl = pacUri;

                bool result = Win32Api.WinHttpGetProxyForUrl(
                    hSession,
                    destinationUrl,
                    ref options,
                    ref proxyInfo);
                // The session is closed before the result is checked, because proxyInfo has
                // already been filled by then.
                Win32Api.WinHttpCloseHandle(hSession);

                if (result)
                {
                    // The string may name several proxies; ProxyServerModel splits it on
                    // semicolons and whitespace.
                    return proxyInfo.lpszProxy;
                }

                _logger.ErrorFormat("Got error code [{0}] getting proxy address for URL [{1}] using pac file {2}.",
                    Win32Api.GetLastError(), destinationUrl, pacUri);
            }
            catch (Exception exc)
            {
                _logger.ErrorFormat("Got an error getting proxy address for URL [{0}] using pac file {1}{2}{3}",
                    destinationUrl, pacUri, Environment.NewLine, exc);
            }
            // Null is the single failure signal, whether the lookup returned false or threw.
            return null;
        }
    }
}
