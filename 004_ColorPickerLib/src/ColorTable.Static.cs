/*
 * The static constructor fills the shared field-name and index tables once, then creates the
 * Munsell color list that MunsellColorTable exposes.
 */
using System.Collections.Generic;

namespace ColorPickerLib
{
    public partial class ColorTable
    {
        static ColorTable()
        {
            FieldNames = new[]
            {
                "Page", "ZENVIRA Color", "X", "Y", "Z", "sR-255", "sG-255", "sB-255"
            };

            // Each Lab index array has eight entries, one per FieldNames name, and the three Lab
            // sets differ only at positions 2 to 4.
            FieldIndicesLab1 = new[]
            {
                0, 3, 5, 6, 4, 37, 38, 39
            };

            FieldIndicesLab2 = new[]
            {
                0, 3, 15, 16, 14, 37, 38, 39
            };

            FieldIndicesLab3 = new[]
            {
                0, 3, 25, 26, 24, 37, 38, 39
            };

            // This array holds nine entries, one more than FieldNames.
            FieldIndicesMusell = new[]
            {
                0, 4, 5, 11, 12, 13, 14, 15, 16
            };

            _colorListMunsell = new List<ColorInfo>();
            InitMunsellColorTable();
        }

        /// <summary>
        /// Callers get the shared list itself, not a copy.
        /// </summary>
        public static List<ColorInfo> MunsellColorTable { get { return _colorListMunsell; } }
    }
}
