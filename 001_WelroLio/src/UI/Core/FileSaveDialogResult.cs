/*
 * Pairs a file path with a filter index; both are fixed in the constructor and read-only
 * afterwards.
 */
namespace WelroLio.UI.Core {
    public class FileSaveDialogResult {
        public FileSaveDialogResult(string filePath, int filterIndex) {
            FilePath = filePath;
            FilterIndex = filterIndex;
        }
        public string FilePath { get; private set; }
        public int FilterIndex { get; private set; }
    }
}
