/*
 * File formats for import and export, with NotSet at zero and a separate Unknown value.
 */
namespace WelroLio.Core.ImportExport
{
    public enum FileImportExportTypes
    {
        NotSet = 0,
        Unknown,
        AdobeAse,
        CorelColor,
        Cxf2,
        Cxf2Compressed,
        Cxf3,
        QuarkQcl,
        AdobeAcb,
        AdobeAco,
        BinaryPalette,
    }
}
