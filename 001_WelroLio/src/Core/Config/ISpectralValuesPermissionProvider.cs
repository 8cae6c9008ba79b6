namespace WelroLio.Core.Config
{
    /// <summary>
    /// Interface for object that provides permissions for application.
    /// </summary>
    [AppLevelVerifiedPluginInterface(specifyingRequiresAppLevelKey: true)]
    public interface ISpectralValuesPermissionProvider
    {
        /// <summary>
        /// Flag for whether spectral color value set of colors is allowed to be exported.
        /// This should be set based on license terms.
        /// </summary>
        bool CanExportSpectralColorValues { get; }
    }
}
