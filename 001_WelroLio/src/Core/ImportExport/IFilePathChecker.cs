namespace WelroLio.Core.ImportExport
{
    public interface IFilePathChecker
    {
        /// <summary>
        /// The variants differ only in whether special characters are kept, replaced or removed.
        /// </summary>
        string GetSafeFileName(string fileName);
        string GetNameWithSubstitutedSpecialChars(string fileName);
        string GetSafeFileNameWithoutSpecialChars(string fileName);
        /// <summary>
        /// filterIndex is the dialog's selected filter, used to choose the extension to append.
        /// </summary>
        string EnsureDialogPathEndsWithExtension(string filePath, string filter, int filterIndex);
        string EnsureDialogPathEndsWithExtension(string filePath, string chosenFileExt);
        string GetPathWithoutSpecialChars(string filePath);
        /// <summary>
        /// CxF paths: a path without extension gets ".cxf"; for an output path the folder is created.
        /// </summary>
        string ConvertToValidInputCxfFilePath(string filePath);
        string ConvertToValidOutputCxfFilePath(string filePath);
    }
}
