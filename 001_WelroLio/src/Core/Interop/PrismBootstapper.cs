/*
 * Performs the one-time setup of the Prism library. It initializes the library and, only if that
 * returns a non-zero handle, sets the license path and customer name and runs a first
 * Lab-to-spectral conversion. The result is cached after the first call, so later calls return it
 * without retrying, even when it was a failure.
 */
using WelroLio.Core.Config;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Interop
{
    [InjectedSingleton]
    public class PrismBootstapper : IPrismBootstapper
    {
        private const string AppLicenseCustomerName = "Zenvira Color Manager";

        private readonly IPrismWrapper _prismWrapper;
        private readonly IFileUtility _fileUtility;

        private bool _isInitialized;
        private bool _initializedResults;

        public PrismBootstapper(IPrismWrapper prismWrapper, IFileUtility fileUtility)
        {
            _prismWrapper = prismWrapper;
            _fileUtility = fileUtility;
        }

        public bool InitializePrism()
        {
            if (_isInitialized)
            {
                return _initializedResults;
            }

            var ptr = _prismWrapper.InitializePrism();

            _initializedResults = ptr != System.IntPtr.Zero;

            if (_initializedResults)
            {
                InitLicensing();
                InitLabSpectralConversion();
            }

            _isInitialized = true;

            return _initializedResults;
        }

        private void InitLicensing()
        {
            _prismWrapper.SetLicensePath(_fileUtility.AppBaseDirectory);
            _prismWrapper.SetLicenseCustomerName(AppLicenseCustomerName);
        }

        private void InitLabSpectralConversion()
        {
            _fileUtility.SetCurrentDirectoryToAppBase();
            // Lab 100, 0, 0 under D50 is converted once with the working directory at the
            // application base, and its result is discarded.
            _prismWrapper.ConvertLabToSpectralWithIlluminant(100, 0, 0, XRIlluminantType.D50);
        }
    }
}
