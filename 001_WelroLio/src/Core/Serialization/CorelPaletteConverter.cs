/*
 * Reads and writes palettes as plain text lines of the form R:rrr, G:ggg, B:bbb, followed by two
 * spaces and a color name. ConvertFromFile builds a user palette named after the file. It parses
 * each fitting line into an sRGB color through the color factory and drops lines that don't fit
 * the pattern. ConvertToFile writes a fixed header, then one line per color, optionally using each
 * color's bridged counterpart. Both directions share the R, G and B labels and the three-digit
 * padding, so files written here read back.
 */
using System;
using System.IO;
using System.Reflection;
using log4net;
using log4net.Core;

using StructureMap;

using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;
using WelroLio.Core.Utility;

using WelroLio.Core.Serialization;

namespace WelroLio.Core.Serialization
{
    [InjectedSingleton]
    public class CorelPaletteConverter : ICorelPaletteConverter
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const string RgbRLabel = "R";
        private const string RgbGLabel = "G";
        private const string RgbBLabel = "B";

        /// <summary>
        /// Log levels are read once, when the type loads, so a later change to the logging
        /// configuration does not alter these two flags.
        /// </summary>
        private static readonly bool IsLogErrorEnabled = Log.IsErrorEnabled;
        private static readonly bool IsLogDebugEnabled = Log.IsDebugEnabled;

        /// <summary>
        /// Two spaces separate the value block from the color name, so splitting on this isolates
        /// the name.
        /// </summary>
        private static readonly string[] SectionSeparator = new string[] { "  " };
        /// <summary>
        /// Splitting on colons, commas and spaces turns "R:012, G:034, B:255  Red" into R, 012, G,
        /// 034, B, 255, Red, which puts labels at even indexes and values at odd ones.
        /// </summary>
        private static readonly char[] ValueSeparators = new char[] { ':', ',', ' ' };

        private readonly IPaletteFactory _paletteFactory;
        private readonly IColorFactory _colorFactory;
        private readonly IFileUtility _fileUtility;

        public CorelPaletteConverter(IPaletteFactory paletteFactory, IColorFactory colorFactory, IFileUtility fileUtility)
        {
            _paletteFactory = paletteFactory;
            _colorFactory = colorFactory;
            _fileUtility = fileUtility;
        }

        public Palette ConvertFromFile(string filePath)
        {
            string colorFileName = _fileUtility.GetFileNameWithoutExtension(filePath);
            // The palette takes its name from the file name without extension, so Brand.txt gives
            // Brand, and it is typed as a user palette.
            Palette palette = (Palette)_paletteFactory.Create(colorFileName, PaletteOrigins.NotSet, PaletteTypes.User);
            using (StreamReader reader = new StreamReader(filePath))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string[] values = line.Split(ValueSeparators, StringSplitOptions.RemoveEmptyEntries);
                    // Header lines such as ROWS 7 split into only two tokens and fail the length
                    // test; lines whose labels are not R, G and B in that order are skipped too.
                    if (values.Length < 6
                        || values[0] != RgbRLabel
                        || values[2] != RgbGLabel
                        || values[4] != RgbBLabel)
                    {
                        // Skip this line
                        if (IsLogDebugEnabled)
                        {
                            Log.ErrorFormat("Skipping invalid Corel file line:{0}[{1}]", Environment.NewLine, line);
                        }
                        continue;
                    }

                    // Parse integer values
                    byte r;
                    byte g;
                    byte b;

                    try
                    {
                        // Only the first three characters of each value are parsed, matching the
                        // three-digit padding that PadValue writes; a shorter token, a non-digit
                        // or a number above 255 throws, and the catch below skips the line.
                        r = byte.Parse(values[1].Trim().Substring(0, 3));
                        g = byte.Parse(values[3].Trim().Substring(0, 3));
                        b = byte.Parse(values[5].Trim().Substring(0, 3));
                    }
                    catch (Exception e)
                    {
                        if (IsLogErrorEnabled)
                        {
                            Log.ErrorFormat("Got an error while parsing Corel file line:{0}[{1}]{0}{2}", Environment.NewLine, line, e);
                        }
                        continue;
                    }

                    Color paletteColor = _colorFactory.CreateFromSrgb(ColorValueGenerated.No, r, g, b);
                    // For the example line, the split gives the value block and Red. The last
                    // section, trimmed, becomes the name, and a line with no double space keeps
                    // whatever name the factory set.
                    string[] sections = line.Split(SectionSeparator, StringSplitOptions.RemoveEmptyEntries);
                    if (sections.Length > 1)
                    {
                        paletteColor.Name = sections[sections.Length - 1].Trim();
                    }

                    // Add color
                    palette.Colors.Add(paletteColor);
                }
            }

            return palette;
        }

        public void ConvertToFile(Palette palette, IPaletteExportSettings convertSettings, string filePath)
        {
            // With bridged export, each color is replaced by its BridgedColor, and colors without
            // one are left out of the file.
            bool exportBridgedColors = (convertSettings.ColorExportType == ColorExportTypes.Bridged);

            // Passing false overwrites any existing file instead of appending to it.
            using (StreamWriter writer = new StreamWriter(filePath, false))
            {
                // Write header
                writer.WriteLine("ROWS 7");
                writer.WriteLine("COLS 1");
                writer.WriteLine("WIDTH 140");
                writer.WriteLine("HEIGHT 30");
                writer.WriteLine("TEXTHEIGHT 12");
                writer.WriteLine("SPACING 1");

                // Write colors, skipping ones that can't be converted
                foreach (Color color in palette.Colors)
                {
                    Color outputColor = exportBridgedColors ? color.BridgedColor: color;
                    if (outputColor == null)
                    {
                        if (IsLogDebugEnabled)
                        {
                            Log.DebugFormat("Cannot convert color [{0}] to Corel format, will be skipped for export.", color.DisplayName);
                        }
                        continue;
                    }

                    string name = outputColor.Name;
                    ColorValueRgb valueRgb = outputColor.AutoColorValues.Srgb;
                    // Produces lines such as R:012, G:034, B:255  Red, the layout ConvertFromFile
                    // parses back.
                    writer.WriteLine("{0}:{1}, {2}:{3}, {4}:{5}  {6}",
                        RgbRLabel, PadValue(valueRgb.R),
                        RgbGLabel, PadValue(valueRgb.G),
                        RgbBLabel, PadValue(valueRgb.B), name);
                }
            }
        }

        private static string PadValue(byte value)
        {
            // 123 will output as 123, 12 => 012, 1 => 001, hence padding left to 3 with '0'.
            return value.ToString().PadLeft(3, '0');
        }
    }
}
