/*
 * Maps a relative document path to the full path of a localized file.
 */
namespace WelroLio.UI.Core
{
    public interface ILocalizedDocFinder
    {
        string GetLocalizedDocFileFullPath(string relativePathToFind);
    }
}
