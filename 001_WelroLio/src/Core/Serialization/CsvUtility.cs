using WelroLio.Core.Config;

namespace WelroLio.Core.Serialization
{
    [InjectedSingleton]
    public class CsvUtility : ICsvUtility, IDisplayNameConverter
    {
        public const char CommaSplitter = ',';

        /// <summary>
        /// Header text of the colour-name column, compared without regard to case.
        /// </summary>
        private const string NameColumnHeader = "ZENVIRA Color";

        /// <summary>
        /// Scans the header left to right, recording the name column and stopping at the first cell
        /// equal to the target header; comparison ignores case but not surrounding spaces. For
        /// example, "ZENVIRA Color,L*,a*,b*" with "L*" gives name 0 and first column 1. If either
        /// index is still -1 when the scan ends, an ApplicationException is thrown.
        /// </summary>
        public void GetFirstColumnHeaderIndex(string headerLine, string colorHeaderToFind, out int colorNameIndex, out int colorFirstColumnIndex)
        {
            colorNameIndex = -1;
            colorFirstColumnIndex = -1;

            var headerParts = headerLine.Split(CommaSplitter);
            for (var eachIndex = 0; eachIndex < headerParts.Length; eachIndex++)
            {
                if (headerParts[eachIndex].ToLower() == NameColumnHeader.ToLower())
                {
                    colorNameIndex = eachIndex;
                }
                else if (headerParts[eachIndex].ToLower() == colorHeaderToFind.ToLower())
                {
                    colorFirstColumnIndex = eachIndex;
                    break;
                }
            }
            if (colorNameIndex == -1 || colorFirstColumnIndex == -1)
            {
                throw new System.ApplicationException("Invalid data file detected.");
            }
        }

        public string ConvertToDisplayName(string fileName)
        {
            // Only the upper-case markers are replaced, so "(c)" or "(tm)" stay as written.
            return fileName.Replace("(C)", "©")
                         .Replace("(R)", "®")
                         .Replace("(TM)", "™");
        }
    }
}
