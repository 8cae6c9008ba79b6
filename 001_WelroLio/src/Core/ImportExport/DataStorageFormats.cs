/*
 * Formats for stored data: CXF, compressed CXF or binary, with NotSet as zero.
 */
namespace WelroLio.Core.ImportExport
{
    public enum DataStorageFormats
    {
        NotSet = 0,
        Cxf,
        CxfCompressed,
        Binary
    }
}
