/*
 * Holds one file to import: its path, whether its type is supported, and a warning.
 */
namespace WelroLio.Core.ImportExport
{
    public class FileImportInfo
    {
        private bool _supportedType = true;

        private string _filePath;
        public string FilePath
        {
            get { return _filePath; }
            set
            {
                _filePath = value;
                // A new path resets the flag to true, so set IsSupportedType after FilePath or a
                // false value is lost.
                _supportedType = true;
            }
        }

        public bool IsSupportedType
        {
            get { return _supportedType; }
            set { _supportedType = value; }
        }

        public string ImportWarning { get; set; }
    }
}
