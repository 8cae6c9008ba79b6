using WelroLio.Core.ImportExport;

namespace WelroLio.Core.ColorObjectSupport {
    /// <summary>
    /// Get the color name based on whether special handling is needed for Zenvira palettes.
    /// 
    /// LAB-755 - Do not reduce color contrast on Zenvira PDFs
    /// </summary>
    public interface IExportColorNameGetter {

        /// <summary>
        /// Modify the color name as needed for the specified export type.
        /// </summary>
        /// <param name="originalColorName">Color name before applying changes.</param>
        /// <param name="colorExportType">export type being used.</param>
        /// <param name="shouldStripZenviraFromColorNames">Whether or not ZENVIRA should be stripped from the color name when on the color.</param>
        /// <returns>Modified color name.</returns>
        string GetColorNameForExport(string originalColorName, ColorExportTypes colorExportType, bool isMasterStandard, bool shouldStripZenviraFromColorNames = false);
    }
}
