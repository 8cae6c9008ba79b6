/*
 * The aliases share values: Bridged and BridgeValues equal Bridge, and VisibleValues equals
 * Original.
 */
namespace WelroLio.Core.ImportExport
{
    public enum ColorExportTypes
    {
        NotSet = 0,
        Original,
        Bridge,
        Bridged = Bridge,
        VisibleValues = Original,
        BridgeValues = Bridge,
        /// <summary>
        /// Takes the value after BridgeValues (2), so Both is 3.
        /// </summary>
        Both,
    }
}
