/*
 * Turns arbitrary names and paths into ones that file systems and save dialogs accept. A name can
 * pass through two stages: special characters are first reduced to printable ASCII, with a few
 * symbols spelled out, and then characters the platform forbids in file names become underscores.
 * For a full path, only the last segment passes through these stages. The dialog helpers take the
 * extension from the chosen filter and append it when it is missing, and the CxF helpers add a
 * missing extension and create the output folder.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using WelroLio.Core.Config;

namespace WelroLio.Core.ImportExport
{
    /// <summary>
    /// Cleans file names and dialog paths. Special characters are those outside printable ASCII:
    /// accented letters lose their accent, a few symbols are spelled out and the rest are dropped.
    /// </summary>
    [InjectedSingleton]
    public class FilePathChecker : IFilePathChecker
    {
        private const char SafeReplacementChar = '_';

        public string GetSafeFileName(string fileName)
        {
            var invalidChars = Path.GetInvalidFileNameChars();
            // Length is kept, one character for one: on Windows "a:b?.txt" becomes "a_b_.txt".
            // Which characters count as invalid depends on the platform.
            return new string(fileName.Select(x => invalidChars.Contains(x) ? SafeReplacementChar : x).ToArray());
        }

        public string GetNameWithSubstitutedSpecialChars(string fileName)
        {
            var builder = new StringBuilder();
            // FormD splits "é" into "e" plus a combining accent. The accent is outside printable
            // ASCII and matches no branch, so "Café®" gives "Cafe(R)".
            foreach (var character in fileName.Normalize(NormalizationForm.FormD))
            {
                if (IsPlainChar(character))
                {
                    builder.Append(character);
                }
                else if (character == '\u00AE')
                {
                    builder.Append("(R)");
                }
                else if (character == '\u00A9')
                {
                    builder.Append("(C)");
                }
                else if (character == '\u2122')
                {
                    builder.Append("TM");
                }
                else if (CharUnicodeInfo.GetUnicodeCategory(character) == UnicodeCategory.SpaceSeparator)
                {
                    builder.Append(' ');
                }
            }
            return builder.ToString();
        }

        public string GetSafeFileNameWithoutSpecialChars(string fileName)
        {
            // Nothing is decomposed or spelled out here, so "Café" loses its accented letter and
            // becomes "Caf".
            return GetSafeFileName(new string(fileName.Where(IsPlainChar).ToArray()));
        }

        public string GetPathWithoutSpecialChars(string filePath)
        {
            var fileName = Path.GetFileName(filePath);
            // Folders keep their names and only the final segment is cleaned:
            // "C:\Données\Café™.cxf" becomes "C:\Données\CafeTM.cxf".
            var cleanFileName = GetSafeFileName(GetNameWithSubstitutedSpecialChars(fileName));
            // The prefix length comes from the original name, because the cleaned name can be
            // shorter or longer.
            return filePath.Substring(0, filePath.Length - fileName.Length) + cleanFileName;
        }

        public string EnsureDialogPathEndsWithExtension(string filePath, string filter, int filterIndex)
        {
            // A filter is "Description|*.ext|Description|*.ext"; the index is 1-based.
            var parts = filter.Split('|');
            // Filter index n selects the part at 2n-1: with "Text|*.txt|CxF|*.cxf;*.xml" and index
            // 2, part 3 is "*.cxf;*.xml".
            var patternIndex = (filterIndex - 1) * 2 + 1;
            if (filterIndex < 1 || patternIndex >= parts.Length)
            {
                return filePath;
            }
            // Only the first pattern counts, so "*.cxf;*.xml" yields ".cxf".
            var extension = parts[patternIndex].Split(';')[0].TrimStart('*');
            // A pattern such as "*.*" still holds a wildcard after trimming and names no single
            // extension.
            if (extension.Contains("*"))
            {
                return filePath;
            }
            return EnsureDialogPathEndsWithExtension(filePath, extension);
        }

        public string EnsureDialogPathEndsWithExtension(string filePath, string chosenFileExt)
        {
            if (string.IsNullOrEmpty(chosenFileExt))
            {
                return filePath;
            }
            if (!chosenFileExt.StartsWith(FileExtensions.FileExtensionSeparator))
            {
                chosenFileExt = FileExtensions.FileExtensionSeparator + chosenFileExt;
            }
            // A path that already ends in the extension, in any letter case, is returned as it is.
            // Any other path gets the extension appended, even one that has a different extension.
            return filePath.EndsWith(chosenFileExt, StringComparison.OrdinalIgnoreCase) ? filePath : filePath + chosenFileExt;
        }

        public string ConvertToValidInputCxfFilePath(string filePath)
        {
            // Any existing extension is kept, whether it is CxF or not.
            return Path.HasExtension(filePath) ? filePath : filePath + FileExtensions.CxfExtension;
        }

        public string ConvertToValidOutputCxfFilePath(string filePath)
        {
            // A path with another extension is kept: plug-ins write CxF to temporary and compressed files too.
            var outputPath = ConvertToValidInputCxfFilePath(filePath);
            // GetFullPath resolves a relative path against the current directory, so even a bare
            // file name yields a folder. The check covers a root path, whose directory name is
            // null.
            var folder = Path.GetDirectoryName(Path.GetFullPath(outputPath));
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            return outputPath;
        }

        private static bool IsPlainChar(char character)
        {
            return character >= ' ' && character <= '~';
        }
    }
}
