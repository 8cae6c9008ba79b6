/*
 * Immutable pair of the save path the user chose and the index of the selected file filter.
 */
namespace WelroLio.Core.UI
{
    public class FileSaveDialogResult
    {
        public FileSaveDialogResult(string filePath, int filterIndex)
        {
            FilePath = filePath;
            FilterIndex = filterIndex;
        }

        public string FilePath { get; private set; }
        public int FilterIndex { get; private set; }
    }
}
