/*
 * How much color data an import loads: none, solids only, or solids plus tints.
 */
namespace WelroLio.Core.ImportExport
{
    public enum ColorLoadMode
    {
        NotSet = 0,
        NoColors = 1,
        SolidsOnly = 2,
        SolidsAndTints = 3
    }
}
