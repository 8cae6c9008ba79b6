/*
 * Turns an extension written as ".ext", "ext" or "*.ext" into the parts of a dialog filter. Each
 * method builds on the one before it: the bare extension, then its wildcard, then the description
 * with the wildcard in brackets, then the full "description|wildcard" entry.
 */
using WelroLio.Core.Config;

namespace WelroLio.Core.ImportExport
{
    /// <summary>
    /// Builds the parts of file dialog filters: "Description (*.ext)|*.ext".
    /// </summary>
    [InjectedSingleton]
    public class FileFilterUtility : IFileFilterUtility
    {
        public string GetBareExtension(string extension)
        {
            // Asterisks are trimmed before dots, so "*.cxf", ".cxf" and "cxf" all give "cxf". ".*"
            // gives "*", because its first character is a dot.
            return extension.TrimStart('*').TrimStart('.');
        }

        public string GetExtensionWildcard(string extension)
        {
            return FileExtensions.FileExtensionWildcard + FileExtensions.FileExtensionSeparator + GetBareExtension(extension);
        }

        public string GetFullFileTypeDescription(string description, string extension)
        {
            return string.Format("{0} ({1})", description, GetExtensionWildcard(extension));
        }

        public string GetFileTypeFilter(string description, string extension)
        {
            return GetFullFileTypeDescription(description, extension) + "|" + GetExtensionWildcard(extension);
        }
    }
}
