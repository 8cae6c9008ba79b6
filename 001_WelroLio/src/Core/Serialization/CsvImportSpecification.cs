/*
 * Holds the settings for one spectral CSV import. CsvPaletteConverter reads these settings, and
 * its column detection can overwrite the two wavelength bounds. The constructor presets spectral
 * data at 380 to 730, a name column called "Name", a column step of 1 and a sortable palette.
 */
namespace WelroLio.Core.Serialization
{
    public class CsvImportSpecification
    {
        public CsvImportSpecification()
        {
            // These defaults are applied in the constructor only, so any setter a caller uses
            // afterwards replaces them.
            ColumnStepSize = 1;
            // Fallback bounds, used only when the converter cannot find reflectance headers on its
            // own around 450.
            FirstReflWavelength = 380;
            HasReflectances = true;
            IsPaletteSortable = true;
            LastReflWavelength = 730;
            // Computed once from the step size set just above, giving 21. Changing ColumnStepSize
            // later does not recompute it, and SetColumnDefaults multiplies the two values to get
            // MaxColumns.
            MaxColumnStepsAllowed = 21 / ColumnStepSize;
            NameHeaderColumnName = "Name";
        }

        public string CategoryHeaderColumnName { get; set; }

        public int ColumnStepSize { get; set; }

        public bool EnsureNamesStartWithZenvira { get; set; }

        public bool ExpectZeroToOneWavelengths { get; set; }

        public string FilePath { get; set; }

        public int FirstReflWavelength { get; set; }

        public bool HasCategoryHeaderColumn { get; set; }

        public bool HasMunsell { get; set; }

        public bool HasReflectances { get; set; }

        /// <summary>
        /// Passed to string.Format with the wavelength, so "R{0}" matches a header "R400". When
        /// null, the bare number is used.
        /// </summary>
        public string ReflectanceColumnNameFormat { get; set; }

        public bool IsPaletteSortable { get; set; }
        
        /// <summary>
        /// Number of lines discarded before the header line is read.
        /// </summary>
        public int HeaderLinesToSkip { get; set; }

        public int LastReflWavelength { get; set; }

        public int MaxColumnStepsAllowed { get; set; }

        public bool MoveNonNumericNamedColorsToEnd { get; set; }

        public string MunsellHeaderColumnName { get; set; }

        public string NameHeaderColumnName { get; set; }

        public string OutputPath { get; set; }

        public string PaletteName { get; set; }

        public bool SubstituteSpacesInFileName { get; set; }

        public bool UseZenviraColumnDefaults { get; set; }
    }
}
