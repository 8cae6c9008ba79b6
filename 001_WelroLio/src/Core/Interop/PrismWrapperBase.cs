/*
 * Base for classes that call into the Prism native library. It holds the library's license error
 * status code and checks returned status codes against it. The static constructor calls the
 * library once, on first use of the type, so the license code is fetched before any wrapper checks
 * a status.
 */
using System;
using System.Runtime.InteropServices;
using WelroLio.Core.Utility;
using WelroLio.UI.Core;

namespace WelroLio.Core.Interop
{
    public abstract class PrismWrapperBase
    {
		protected const string PrismDllName = "Prism.dll";

        #region logging
        private static ILogWrapper _log;
        private static readonly int LicenseErrorStatusCode;
        private static ILogWrapper Log { get { return _log ?? (_log = LogWrapper.CreateLogWrapper()); } }
        #endregion

        #region 'static' initialization
        [DllImport(PrismDllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern int XRGetLicenseErrorStatus();
        //This calls into Prism early - get the license error code here
        static PrismWrapperBase()
        {
            LicenseErrorStatusCode = XRGetLicenseErrorStatus();
        }
        #endregion

        protected void CheckStatusForLicenseError(int xrStatus)
        {
            CheckStatusForLicenseErrorNoLog(xrStatus);

            //it should be fine to log on error codes in prism as long as we block the license error
            if (xrStatus > 0 && Log.IsDebugEnabled)
            {
                Log.DebugFormat("Received Prism error code: {0}, should investigate if any app errors are seen.", xrStatus);
            }
        }

        protected static void CheckStatusForLicenseErrorNoLog(int xrStatus)
        {
            // In design mode the license check never throws.
            if (xrStatus == LicenseErrorStatusCode && !DesignModeHelper.IsInDesignMode)
            {
                throw new ApplicationException("The application is not properly licensed to use the Prism library. Please check the installation.");
            }
        }
    }
}
