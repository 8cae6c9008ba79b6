/*
 * Declares comparing version strings: which of two is newer, the newest of many, and whether one
 * is valid.
 */
namespace WelroLio.Capsure.Core.Sync
{
    public interface IVersionComparer
    {
        bool IsVersionNewer( string version1, string version2 );
        string GetNewestVersion( params string[] versions );
        bool IsVersionValid( string version );
    }
}
