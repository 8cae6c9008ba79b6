/*
 * Builds file-dialog filter pieces from an extension: a wildcard pattern, a filter entry, a full
 * description and the bare extension.
 */
namespace WelroLio.Core.ImportExport
{
    public interface IFileFilterUtility
    {
        string GetExtensionWildcard(string extension);
        string GetFileTypeFilter(string description, string extension);
        string GetFullFileTypeDescription(string description, string extension);
        string GetBareExtension(string extension);
    }
}
