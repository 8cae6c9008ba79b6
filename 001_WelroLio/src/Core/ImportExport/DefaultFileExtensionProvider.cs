using WelroLio.Core.Config;

namespace WelroLio.Core.ImportExport
{
    /// <summary>
    /// New palettes are saved as compressed CxF2: ".cxf" is read by both the CxF2 and the CxF3
    /// plug-ins, so a save without a format id can only pick a plug-in by a one-owner extension.
    /// </summary>
    [InjectedSingleton]
    public class DefaultFileExtensionProvider : IDefaultFileExtensionProvider
    {
        public const string CompressedCxfExtension = ".cxfz";

        public string DefaultSaveExtension
        {
            get { return CompressedCxfExtension; }
        }
    }
}
