/*
 * Reads comma-separated colour files into Palette objects in three layouts: spectral reflectances
 * driven by a CsvImportSpecification, sRGB plus HTML values, and Lab plus CMYK values. Each public
 * reader creates a palette named from the spec or from the file name. It then reads a header line
 * to map the columns it needs to indexes and converts each later line into a Color, dropping lines
 * that come back null. A required header that cannot be found ends the import with an
 * ApplicationException, while a line with an empty key cell is skipped with a debug message. The
 * spectral reader can also rewrite the spec's wavelength range when it detects the columns itself,
 * and afterwards it can rotate the colour list so that numerically named colours lead.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.StateTrackers;
using WelroLio.Core.Models;

namespace WelroLio.Core.Serialization
{
    [InjectedSingleton]
    public class CsvPaletteConverter : ICsvPaletteConverter
    {
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// The log-level flags are read once when the type is initialised, so later changes to the
        /// logger's level are not seen by these checks.
        /// </summary>
        private static readonly bool IsLogErrorEnabled = Log.IsErrorEnabled;
        private static readonly bool IsLogDebugEnabled = Log.IsDebugEnabled;

        /// <summary>
        /// ZENVIRA palettes allow 7 to 49 columns in steps of 7.
        /// </summary>
        public const int ZenviraColumnStep = 7;
        public const int ZenviraMaxColumns = 49;
        /// <summary>
        /// Starting wavelength for header auto-detection, which scans outward from here in 10 nm
        /// steps in both directions.
        /// </summary>
        private const int MiddleReflectanceWl = 450;

        /// <summary>
        /// Header texts that mark the first of three consecutive Lab columns and the first of four
        /// consecutive CMYK columns.
        /// </summary>
        private const string LabFirstColumnHeader = "L*";
        private const string CmykFirstColumnHeader = "C";

        private readonly IPaletteFactory _paletteFactory;
        private readonly IColorFactory _colorFactory;
        private readonly IColorValueFactory _colorValueFactory;

        private readonly IFileUtility _fileUtility;
        private readonly ICsvUtility _csvUtility;
        private readonly ICultureConverter _cultureConverter;
        private readonly IMunsellValueParser _munsellValueParser;

        public CsvPaletteConverter(IPaletteFactory paletteFactory, IColorFactory colorFactory, IColorValueFactory colorValueFactory, IFileUtility fileUtility, ICsvUtility csvUtility, ICultureConverter cultureConverter, IMunsellValueParser munsellValueParser)
        {
            _paletteFactory = paletteFactory;
            _colorFactory = colorFactory;
            _colorValueFactory = colorValueFactory;

            _fileUtility = fileUtility;
            _csvUtility = csvUtility;
            _cultureConverter = cultureConverter;
            _munsellValueParser = munsellValueParser;
        }

        /// <summary>
        /// The steps must run in this order. GetColumnIndexes consumes the skipped lines and the
        /// header from the same reader, so the loop starts at the first data line. It may also
        /// update importSpec.FirstReflWavelength, which every converted line then uses as its
        /// starting wavelength.
        /// </summary>
        public Palette ReadFromSpectralDataFile(CsvImportSpecification importSpec, PaletteTypes paletteType)
        {
            Palette palette = CreatePaletteFromFilePath(importSpec, paletteType);
            SetColumnDefaults(palette, importSpec);

            using (var streamReader = new StreamReader(importSpec.FilePath))
            {
                var columnIndexes = GetColumnIndexes(streamReader, importSpec);

                string fileLine;
                while ((fileLine = streamReader.ReadLine()) != null)
                {
                    // This throws for a spec with HasReflectances false, so only spectral specs
                    // get past the first data line.
                    Color color = ConvertDataFileLineToColor(fileLine, importSpec, columnIndexes);
                    if (color != null)
                    {
                        palette.Colors.Add(color);
                    }
                }
            }

            // The rotation runs only after every line has been added, so it sees the whole
            // palette.
            MoveNonNumericNamedColorsToEnd(importSpec.MoveNonNumericNamedColorsToEnd, palette);

            return palette;
        }

        private Palette CreatePaletteFromFilePath(CsvImportSpecification importSpec, PaletteTypes paletteType)
        {
            // An empty or null PaletteName falls back to a name built from the file name.
            Palette palette = string.IsNullOrEmpty(importSpec.PaletteName) ?
                CreatePaletteFromFilePath(importSpec.FilePath, paletteType) :
                (Palette)_paletteFactory.Create(importSpec.PaletteName, PaletteOrigins.NotSet, paletteType);
            palette.IsSortable = importSpec.IsPaletteSortable;

            return palette;
        }

        private Palette CreatePaletteFromFilePath(string filePath, PaletteTypes paletteType)
        {
            string fileName = _fileUtility.GetFileNameWithoutExtension(filePath);
            string displayName = _csvUtility.ConvertToDisplayName(fileName);

            return (Palette)_paletteFactory.Create(displayName, PaletteOrigins.NotSet, paletteType);
        }

        /// <summary>
        /// With the spec's constructor defaults (step 1, 21 steps) this gives MinColumns 1,
        /// MaxColumns 21, ColumnStepSize 1 and Columns 1. A step size of zero or less throws an
        /// ArgumentException naming the first failing property.
        /// </summary>
        private static void SetColumnDefaults(Palette palette, CsvImportSpecification importSpec)
        {
            if (importSpec.UseZenviraColumnDefaults)
            {
                SetZenviraColumnDefaults(palette, true);
            }
            else
            {
                palette.MinColumns = importSpec.ColumnStepSize;
                palette.MaxColumns = importSpec.ColumnStepSize * importSpec.MaxColumnStepsAllowed;
                palette.ColumnStepSize = importSpec.ColumnStepSize;
                palette.Columns = importSpec.ColumnStepSize;

                AssertNonZeroValue(palette.MinColumns, "palette.MinColumns");
                AssertNonZeroValue(palette.MaxColumns, "palette.MaxColumns");
                AssertNonZeroValue(palette.ColumnStepSize, "palette.ColumnStepSize");
                AssertNonZeroValue(palette.Columns, "palette.Columns");
            }
        }

        /// <summary>
        /// Zero and negative values are both rejected, and the property name becomes the exception
        /// message.
        /// </summary>
        private static void AssertNonZeroValue(int value, string message)
        {
            if (value <= 0)
            {
                throw new ArgumentException(message);
            }
        }

        /// <summary>
        /// When the flag is false nothing is set, and the palette keeps whatever column values the
        /// factory gave it. ReadFromCmykLabFile relies on this.
        /// </summary>
        private static void SetZenviraColumnDefaults(Palette palette, bool useZenviraColumnDefaults)
        {
            if (useZenviraColumnDefaults)
            {
                palette.MinColumns = ZenviraColumnStep;
                palette.MaxColumns = ZenviraMaxColumns;
                palette.ColumnStepSize = ZenviraColumnStep;
                palette.Columns = ZenviraColumnStep;
            }
        }

        /// <summary>
        /// Keys of the spectral column-index map. FirstRefl and LastRefl bound an inclusive range
        /// of reflectance columns.
        /// </summary>
        private enum SpectralImportColumns
        {
            Name,
            Category,
            FirstRefl,
            LastRefl,
            Munsell,
        }

        /// <summary>
        /// The header is split on plain commas. The Name column is always required, while Category,
        /// the reflectance range and Munsell are required only when the spec enables them.
        /// </summary>
        private static Dictionary<SpectralImportColumns, int> GetColumnIndexes(TextReader reader, CsvImportSpecification importSpec)
        {
            // Skip user-specified number of header lines.
            for (var i = 0; i < importSpec.HeaderLinesToSkip; i++)
            {
                reader.ReadLine();
            }

            string headerLine = reader.ReadLine();
            var headerParts = headerLine.Split(',').ToList();

            var indexes = new Dictionary<SpectralImportColumns, int>
                              {
                                  { SpectralImportColumns.Name, FindColumnIndex(headerParts, importSpec.NameHeaderColumnName) }
                              };
            if (importSpec.HasCategoryHeaderColumn)
            {
                indexes.Add(SpectralImportColumns.Category, FindColumnIndex(headerParts, importSpec.CategoryHeaderColumnName));
            }
            if (importSpec.HasReflectances)
            {
                DetermineReflColumnIndexes(importSpec, headerParts, indexes);
            }
            if (importSpec.HasMunsell)
            {
                indexes.Add(SpectralImportColumns.Munsell, FindColumnIndex(headerParts, importSpec.MunsellHeaderColumnName));
            }

            // The first entry still holding -1 ends the import, and the message names the missing
            // column.
            foreach (var item in indexes.Where(item => item.Value < 0))
            {
                throw new ApplicationException(string.Format("Invalid index {0} detected for required import column {1}", item.Value, item.Key));
            }

            return indexes;
        }

        /// <summary>
        /// Example with format "{0}" and headers "400" to "700" in 10 nm steps. The first loop
        /// tests 440, 430 and so on down to 400 and stops because "390" is absent. The second loop
        /// climbs from 460 to 700. The spec is then set to 400–700 and the indexes of "400" and
        /// "700" are recorded. The loops match header text exactly, so padded or differently cased
        /// headers are not detected here even though FindColumnIndex would match them.
        /// </summary>
        private static void DetermineReflColumnIndexes(CsvImportSpecification importSpec, IList<string> headerParts, IDictionary<SpectralImportColumns, int> columnIndexDictionary)
        {
            int firstReflWavelength = MiddleReflectanceWl;
            int lastReflWavelength = MiddleReflectanceWl;

            var columnNameFormat = importSpec.ReflectanceColumnNameFormat ?? "{0}";

            int firstMinReflColumnIndex = -1;
            while (headerParts.Contains(string.Format(columnNameFormat, firstReflWavelength - 10)))
            {
                firstReflWavelength -= 10;
                firstMinReflColumnIndex = FindColumnIndex(headerParts, string.Format(columnNameFormat, firstReflWavelength));
            }

            int lastMaxReflColumnIndex = -1;
            while (headerParts.Contains(string.Format(columnNameFormat, lastReflWavelength + 10)))
            {
                lastReflWavelength += 10;
                lastMaxReflColumnIndex = FindColumnIndex(headerParts, string.Format(columnNameFormat, lastReflWavelength));
            }

            // Detection counts as successful only when a column exists below 450. If columns exist
            // below 450 but none above, LastRefl is stored as -1, which GetColumnIndexes then
            // rejects.
            if (firstMinReflColumnIndex > -1)
            {
                // Found a range of columns automatically. Update the spec to match.
                importSpec.FirstReflWavelength = firstReflWavelength;
                importSpec.LastReflWavelength = lastReflWavelength;

                columnIndexDictionary.Add(SpectralImportColumns.FirstRefl, firstMinReflColumnIndex);
                columnIndexDictionary.Add(SpectralImportColumns.LastRefl, lastMaxReflColumnIndex);
            }
            else
            {
                // No "440" header was found, so the spec's own bounds (380 and 730 by default) are
                // looked up directly.
                columnIndexDictionary.Add(SpectralImportColumns.FirstRefl, FindColumnIndex(headerParts, string.Format(columnNameFormat, importSpec.FirstReflWavelength)));
                columnIndexDictionary.Add(SpectralImportColumns.LastRefl, FindColumnIndex(headerParts, string.Format(columnNameFormat, importSpec.LastReflWavelength)));
            }
        }

        /// <summary>
        /// Builds the spectral colour first. When the spec has Munsell enabled, it parses that cell
        /// and attaches it as an extra colour value under the default D50 colour spec. A line
        /// rejected by the spectral step returns null before the Munsell cell is read.
        /// </summary>
        private Color ConvertDataFileLineToColor(string fileLine, CsvImportSpecification importSpec, IDictionary<SpectralImportColumns, int> columnIndexes)
        {
            if (!importSpec.HasReflectances)
            {
                throw new ApplicationException("Non spectral import not yet supported via this method.");
            }

            Color color = ConvertSpectralDataFileLineToColor(fileLine, importSpec, columnIndexes);

            if (color == null)
            {
                return null;
            }

            if (importSpec.HasMunsell)
            {
                string[] dataParts = fileLine.Split(CsvUtility.CommaSplitter);
                string munsellString = dataParts[columnIndexes[SpectralImportColumns.Munsell]];
                double munsellHue, munsellValue, munsellChroma;
                string munsellBaseHueFamily;
                _munsellValueParser.Parse(munsellString, out munsellHue, out munsellBaseHueFamily, out munsellValue, out munsellChroma);

                ColorValueMunsell munsellColorValue = (ColorValueMunsell)_colorValueFactory.CreateMunsell(ColorValueGenerated.No, ColorSpecListModel.DefaultD50ColorSpec, munsellHue, munsellBaseHueFamily, munsellValue, munsellChroma);
                color.ColorValues.Add(munsellColorValue);
            }

            return color;
        }

        /// <summary>
        /// Reads every cell from the FirstRefl index through the LastRefl index, inclusive. Unless
        /// ExpectZeroToOneWavelengths is set, each value is divided by 100, so "45.2" becomes
        /// 0.452. The first value is tied to importSpec.FirstReflWavelength, so that bound must
        /// describe the column at the FirstRefl index.
        /// </summary>
        private Color ConvertSpectralDataFileLineToColor(string fileLine, CsvImportSpecification importSpec, IDictionary<SpectralImportColumns, int> columnIndexes)
        {
            var rawReflectances = new List<double>();

            string[] dataParts = fileLine.Split(CsvUtility.CommaSplitter);
            int firstReflIndex = columnIndexes[SpectralImportColumns.FirstRefl];
            int lastReflIndex = columnIndexes[SpectralImportColumns.LastRefl];
            // A line with fewer cells than the LastRefl index raises an index exception here
            // rather than being skipped.
            for (int eachReflIndex = firstReflIndex; eachReflIndex <= lastReflIndex; eachReflIndex++)
            {
                string reflectanceString = dataParts[eachReflIndex];
                // A single empty reflectance cell drops the whole line, which is how blank or
                // partial rows are passed over.
                if (string.IsNullOrEmpty(reflectanceString))
                {
                    if (IsLogDebugEnabled)
                    {
                        Log.DebugFormat("Skipping parsing spectral values from invalid line [{0}] ...", fileLine);
                    }
                    return null;
                }

                double rawReflValue = _cultureConverter.ToDouble(reflectanceString);
                rawReflectances.Add(importSpec.ExpectZeroToOneWavelengths ? rawReflValue : rawReflValue / 100);

            }
            string colorName = dataParts[columnIndexes[SpectralImportColumns.Name]];
            Color color = _colorFactory.CreateFromSpectral(ColorValueGenerated.No, rawReflectances.ToArray(), importSpec.FirstReflWavelength).WithName(colorName);
            // A name "Blue 5" becomes "ZENVIRA Blue 5". Names that already carry the prefix are
            // left as they are.
            if (importSpec.EnsureNamesStartWithZenvira && !color.NameHasZenviraPrefix)
            {
                color.Name = color.Name.Insert(0, "ZENVIRA ");
            }
            if (importSpec.HasCategoryHeaderColumn)
            {
                // The category text is copied exactly as it appears in the cell.
                color.Category = dataParts[columnIndexes[SpectralImportColumns.Category]];
            }

            return color;
        }

        /// <summary>
        /// Rotates the list until the first colour's name starts with a digit, ignoring the
        /// ZENVIRA prefix. [Red, Blue, 10A, 20B] becomes [10A, 20B, Red, Blue], so the relative
        /// order is kept.
        /// </summary>
        private static void MoveNonNumericNamedColorsToEnd(bool moveNonNumericNamedColorsToEnd, Palette palette)
        {
            if (moveNonNumericNamedColorsToEnd && palette.Colors.Count > 0)
            {
                // Remembered so the loop can tell when every colour has moved to the back once.
                Color firstColor = (Color)palette.Colors[0];
                var hasWrapped = false;
                while (true)
                {
                    Color colorToCheck = (Color)palette.Colors[0];
                    // This removes "ZENVIRA " wherever it occurs in the name, not only at the
                    // start, before the first character is tested.
                    var name = colorToCheck.Name.Replace("ZENVIRA ", "");
                    if (name.Length > 0 && char.IsNumber(name[0]))
                    {
                        break;
                    }

                    // For example, with [Red, Blue]: Red is first, so the flag is set and Red
                    // moves to give [Blue, Red]. Blue moves to give [Red, Blue]. Red is at the
                    // front again with the flag set, so the loop stops and the order is unchanged
                    // when no name begins with a digit.
                    if (colorToCheck == firstColor)
                    {
                        if (hasWrapped)
                        {
                            break;
                        }

                        hasWrapped = true;
                    }

                    palette.Colors.RemoveAt(0);
                    palette.Colors.Add(colorToCheck);
                }
            }
        }

        /// <summary>
        /// Unlike the spectral reader, this reader always creates a System palette, expects the
        /// header on the very first line and sets no column defaults.
        /// </summary>
        public Palette ReadFromSrgbHtmlDataFile(SrgbHtmlImportSpecification importSpec)
        {
            Palette palette = CreatePaletteFromFilePath(importSpec.SrgbPaletteCsvPath, PaletteTypes.System);

            using (var streamReader = new StreamReader(importSpec.SrgbPaletteCsvPath))
            {
                string headerLine = streamReader.ReadLine();
                var columnIndexes = GetNameAndSrgbHeaderIndexes(headerLine, importSpec);

                string fileLine;
                while ((fileLine = streamReader.ReadLine()) != null)
                {
                    Color color = ConvertSrgbHtmlLineToColor(fileLine, columnIndexes);
                    if (color != null)
                    {
                        palette.Colors.Add(color);
                    }
                }
            }

            return palette;
        }

        /// <summary>
        /// Srgb holds the index of the red column. Green and blue are read from the two columns
        /// after it.
        /// </summary>
        private enum SrgbHtmlImportColumns
        {
            Name,
            Srgb,
            Html,
        }

        /// <summary>
        /// A line with an empty name or empty red cell is skipped. Channel text that is not an
        /// integer is logged and skipped. Only FormatException is caught, so other conversion
        /// failures reach the caller.
        /// </summary>
        private Color ConvertSrgbHtmlLineToColor(string fileLine, Dictionary<SrgbHtmlImportColumns, int> columnIndexes)
        {
            string[] dataParts = fileLine.Split(CsvUtility.CommaSplitter);

            string colorName = dataParts[columnIndexes[SrgbHtmlImportColumns.Name]];
            string redChannelString = dataParts[columnIndexes[SrgbHtmlImportColumns.Srgb]];
            if (string.IsNullOrEmpty(colorName) || string.IsNullOrEmpty(redChannelString))
            {
                if (IsLogDebugEnabled)
                {
                    Log.DebugFormat("Skipping parsing SRGB/HTML values from invalid line [{0}] ...", fileLine);
                }
                return null;
            }

            try
            {
                byte redChannel = Convert.ToByte(redChannelString, CultureInfo.InvariantCulture);
                // Green and blue are located by position relative to red, not by their own
                // headers.
                byte greenChannel = Convert.ToByte(dataParts[columnIndexes[SrgbHtmlImportColumns.Srgb] + 1], CultureInfo.InvariantCulture);
                byte blueChannel = Convert.ToByte(dataParts[columnIndexes[SrgbHtmlImportColumns.Srgb] + 2], CultureInfo.InvariantCulture);

                Color color = _colorFactory.CreateFromSrgbAndHtml(ColorValueGenerated.No, redChannel, greenChannel, blueChannel, ColorValueGenerated.No, dataParts[columnIndexes[SrgbHtmlImportColumns.Html]])
                    .WithName(colorName);

                return color;
            }
            catch (FormatException fex)
            {
                if (IsLogErrorEnabled)
                {
                    Log.ErrorFormat("Error parsing line:{0}{1}{0}{2}", Environment.NewLine, fileLine, fex);
                }

                return null;
            }
        }

        /// <summary>
        /// Matching trims each header cell and ignores case, and the first match wins. For example,
        /// "Name" finds " name " at index 0. IndexOf then recovers the position of that same cell,
        /// and -1 means absent.
        /// </summary>
        private static int FindColumnIndex(IList<string> headerParts, string headerName)
        {
            var headerString = (from eachHeaderPart in headerParts
                                where eachHeaderPart.Trim().Equals(headerName, StringComparison.InvariantCultureIgnoreCase)
                                select eachHeaderPart).FirstOrDefault();
            var headerIndex = (headerString == null) ? -1 : headerParts.IndexOf(headerString);

            return headerIndex;
        }

        /// <summary>
        /// When HtmlColumnFollowsSrgb is set, the HTML column is taken as the one after blue: with
        /// red at 2, green is 3, blue is 4 and HTML is 5. That derived index is not checked against
        /// the header's length.
        /// </summary>
        private static Dictionary<SrgbHtmlImportColumns, int> GetNameAndSrgbHeaderIndexes(string headerLine, SrgbHtmlImportSpecification importSpec)
        {
            var headerParts = headerLine.Split(CsvUtility.CommaSplitter).ToList();
            var indexes = new Dictionary<SrgbHtmlImportColumns, int>
                                {
                                    { SrgbHtmlImportColumns.Name, FindColumnIndex(headerParts, importSpec.NameHeaderColumnName) },
                                    { SrgbHtmlImportColumns.Srgb, FindColumnIndex(headerParts, importSpec.SrgbHeaderColumnName) }
                                };
            if (importSpec.HtmlColumnFollowsSrgb)
            {
                indexes.Add(SrgbHtmlImportColumns.Html, indexes[SrgbHtmlImportColumns.Srgb] + 3);
            }
            else
            {
                indexes.Add(SrgbHtmlImportColumns.Html, FindColumnIndex(headerParts, importSpec.HtmlHeaderColumnName));
            }

            foreach (var item in indexes.Where(item => item.Value < 0))
            {
                throw new ApplicationException(string.Format("Invalid index {0} detected for required import column {1}", item.Value, item.Key));
            }

            return indexes;
        }

        /// <summary>
        /// Creates a DefaultBridge palette. ZENVIRA column defaults (7 to 49 in steps of 7) are
        /// applied only when the caller asks for them.
        /// </summary>
        public Palette ReadFromCmykLabFile(string filePath, bool useZenviraColumnDefaults)
        {
            Palette palette = CreatePaletteFromFilePath(filePath, PaletteTypes.DefaultBridge);
            SetZenviraColumnDefaults(palette, useZenviraColumnDefaults);

            using (var streamReader = new StreamReader(filePath))
            {
                string headerLine = streamReader.ReadLine();
                int colorNameIndex, labFirstColumnindex, cmykFirstColumnIndex;
                GetCmykLabHeaderIndexes(headerLine, out colorNameIndex, out labFirstColumnindex, out cmykFirstColumnIndex);

                string fileLine;
                while ((fileLine = streamReader.ReadLine()) != null)
                {
                    Color color = ConvertCmykLabLineToColor(fileLine, colorNameIndex, labFirstColumnindex, cmykFirstColumnIndex);
                    if (color != null)
                    {
                        palette.Colors.Add(color);
                    }
                }
            }

            return palette;
        }

        /// <summary>
        /// Both searches stop at their target header and throw if the name column has not been seen
        /// yet, so the "ZENVIRA Color" column must come before both "L*" and "C". The second call's
        /// name index overwrites the first.
        /// </summary>
        private void GetCmykLabHeaderIndexes(string headerLine, out int colorNameIndex, out int labFirstColumnIndex, out int cmykFirstColumnIndex)
        {
            _csvUtility.GetFirstColumnHeaderIndex(headerLine, LabFirstColumnHeader, out colorNameIndex, out labFirstColumnIndex);
            _csvUtility.GetFirstColumnHeaderIndex(headerLine, CmykFirstColumnHeader, out colorNameIndex, out cmykFirstColumnIndex);
        }

        /// <summary>
        /// The index parameters are local copies, so advancing them here does not affect the
        /// caller's values for the next line. With labFirstColumnIndex 1, L*, a* and b* come from
        /// cells 1, 2 and 3.
        /// </summary>
        private Color ConvertCmykLabLineToColor(string fileLine, int colorNameIndex, int labFirstColumnIndex, int cmykFirstColumnIndex)
        {
            string[] dataParts = fileLine.Split(CsvUtility.CommaSplitter);

            string colorName = dataParts[colorNameIndex];

            string lString = dataParts[labFirstColumnIndex++];
            // An empty L* cell skips the line. The a*, b* and CMYK cells are parsed without this
            // check.
            if (string.IsNullOrEmpty(lString))
            {
                if (IsLogDebugEnabled)
                {
                    Log.DebugFormat("Skipping parsing Lab/CMYK values from invalid line [{0}] ...", fileLine);
                }
                return null;
            }
            double cieL = _cultureConverter.ToDouble(lString);
            double cieA = _cultureConverter.ToDouble(dataParts[labFirstColumnIndex++]);
            double cieB = _cultureConverter.ToDouble(dataParts[labFirstColumnIndex]);
            Color color = _colorFactory.CreateFromLab(ColorValueGenerated.No, IlluminantStateTracker.DefaultD50Illuminant, cieL, cieA, cieB).WithName(colorName);

            // C, M, Y and K come from four consecutive cells, each parsed as an invariant-culture
            // byte, so they must be whole numbers from 0 to 255.
            var cmykColorValue = _colorValueFactory.CreateCmyk(ColorValueGenerated.No, ColorSpecListModel.DefaultCmykColorSpec, Convert.ToByte(dataParts[cmykFirstColumnIndex++], CultureInfo.InvariantCulture), Convert.ToByte(dataParts[cmykFirstColumnIndex++], CultureInfo.InvariantCulture), Convert.ToByte(dataParts[cmykFirstColumnIndex++], CultureInfo.InvariantCulture), Convert.ToByte(dataParts[cmykFirstColumnIndex], CultureInfo.InvariantCulture));
            color.ColorValues.Add(cmykColorValue);

            return color;
        }

    }
}
