/*
 * Returns the path of the first subdirectory under a start path whose name is in a find list. It
 * can skip names in an ignore list, which defaults to null.
 */
namespace WelroLio.Core.Utility
{
	public interface IDirDiscoveryUtility
	{
		string GetFirstSubDirPath(string startPath, string[] subDirNamesToFind, string[] subDirNamesToIgnore = null);
	}
}
