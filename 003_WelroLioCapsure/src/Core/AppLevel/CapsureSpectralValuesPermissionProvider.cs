namespace WelroLio.Capsure.Core.AppLevel
{
    /// <summary>
    /// The device measures spectra, so exports may carry the spectral values.
    /// </summary>
    public class CapsureSpectralValuesPermissionProvider : ICapsureSpectralValuesPermissionProvider
    {
        public bool CanExportSpectralColorValues
        {
            get { return true; }
        }
    }
}
