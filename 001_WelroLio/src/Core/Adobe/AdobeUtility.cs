/*
 * Moves palettes between the application's Palette objects and native AdobeColor palettes. Export
 * builds a new ACPalette and writes each color as Lab from its D50 Lab value, optionally
 * substituting each color's bridged counterpart. The resulting IDisposable palette is returned for
 * the caller to use. Import opens a palette file and turns each entry into an application Color
 * according to its color space, using the IAdobeColorUtility scaling and the color factory. Each
 * new color is appended to the given palette's color list in file order.
 */
using System;
using System.Reflection;
using log4net;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;
using WelroLio.Core.StateTrackers;

namespace WelroLio.Core.Adobe
{
    [InjectedSingleton]
    public class AdobeUtility : IAdobeUtility
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly bool IsLogDebugEnabled = Log.IsDebugEnabled;

        private readonly IColorFactory _colorFactory;
        private readonly IAdobeColorUtility _colorUtility;

        public AdobeUtility(IColorFactory colorColorConverter, IAdobeColorUtility colorUtility)
        {
            _colorFactory = colorColorConverter;
            _colorUtility = colorUtility;
        }
        public ACPalette ConvertPalette(Palette palette, IPaletteExportSettings paletteExportSettings)
        {
            var result = new ACPalette();
            // With Bridged export, each color is replaced by its BridgedColor, which may be null.
            bool useBridgedColor = paletteExportSettings.ColorExportType ==
                                               ColorExportTypes.Bridged;
            foreach (Color paletteColor in palette.Colors)
            {
                Color color = useBridgedColor ? paletteColor.BridgedColor : paletteColor;
                // Colors with no bridged counterpart are skipped instead of failing the export, so
                // the result can hold fewer colors than the palette.
                if (color == null)
                {
                    if (IsLogDebugEnabled)
                    {
                        Log.DebugFormat("Cannot convert color [{0}] to Adobe format, will be skipped for export.", paletteColor.DisplayName);
                    }
                    continue;
                }
                // Every exported color goes out in Lab space, whatever space it was defined in.
                // The cast throws InvalidCastException if D50Lab holds another value type.
                ColorValueLab lab = (ColorValueLab)color.ColorValues.D50Lab;
                var labValues = _colorUtility.GetAdobeValuesFromLab(lab.L, lab.A, lab.B);
                // The name, Lab space and three scaled values define the native color; for
                // example, L 50, a 0, b 0 become 0.5, 0.502, 0.502.
                var converted = new ACColor(color.Name, ACColorSpace.Lab, labValues);
                result.AddColor(converted);
            }
            return result;
        }
        public void SetColorsFromAdobeFile(string filename, Palette palette)
        {
            // The palette and each per-index wrapper are disposed by using blocks. The wrappers
            // are borrowed, so disposing them does not release the palette's colors.
            using (var acPalette = new ACPalette(filename))
            {
                // The count is read once before the loop, which then fetches each color by index.
                int colorCount = acPalette.ColorCount;
                for (int colorIndex = 0; colorIndex < colorCount; colorIndex++)
                {
                    using (var color = acPalette.GetColor(colorIndex))
                    {

                        var colorCoordinates = color.Coordinates;
                        Color result;
                        switch (color.ColorSpace)
                        {
                            case ACColorSpace.CMYK:
                            case ACColorSpace.WideCMYK:
                                var cmykValues = _colorUtility.GetCmykValuesFromAdobe(colorCoordinates);
                                result = _colorFactory.CreateFromCmyk(ColorValueGenerated.No, cmykValues[0], cmykValues[1], cmykValues[2],cmykValues[3]);
                                break;
                            // The single gray coordinate is copied into all three channels and
                            // scaled to 0–255. For example, 0.5 gives 127.5, which the byte cast
                            // truncates to 127 for each channel.
                            case ACColorSpace.Grayscale:
                                var graylabValues = _colorUtility.GetRgbFromAdobeValues(new[]
                                    {
                                        colorCoordinates[0],
                                        colorCoordinates[0],
                                        colorCoordinates[0]
                                    });
                                result = _colorFactory.CreateFromSrgb(ColorValueGenerated.No,
                                    (byte)graylabValues[0], (byte)graylabValues[1], (byte)graylabValues[2]);
                                break;
                            // HSB entries go through GetLchValuesFromAdobe and are created as LCh
                            // under the default D50 illuminant.
                            case ACColorSpace.HSB:
                                var lchValues=_colorUtility.GetLchValuesFromAdobe(colorCoordinates);
                                result = _colorFactory.CreateFromLch(ColorValueGenerated.No, IlluminantStateTracker.DefaultD50Illuminant, lchValues[0], lchValues[1], lchValues[2]);
                                break;
                            // Lab entries are rescaled to L 0–100 and a, b −128–127, then created
                            // under the default D50 illuminant.
                            case ACColorSpace.Lab:
                                var labValues = _colorUtility.GetLabFromAdobeValues(colorCoordinates[0], colorCoordinates[1], colorCoordinates[2]);
                                result = _colorFactory.CreateFromLab(ColorValueGenerated.No, IlluminantStateTracker.DefaultD50Illuminant, labValues[0], labValues[1], labValues[2]);
                                break;
                            // RGB channels are scaled to 0–255 and truncated by the byte cast; for
                            // example, 1.0 gives 255 and 0.999 gives 254.
                            case ACColorSpace.RGB:
                                var rgbValues = _colorUtility.GetRgbFromAdobeValues(new[]
                                    {
                                        colorCoordinates[0],
                                        colorCoordinates[1],
                                        colorCoordinates[2]
                                    });
                                result = _colorFactory.CreateFromSrgb(ColorValueGenerated.No,
                                    (byte)rgbValues[0], (byte)rgbValues[1], (byte)rgbValues[2]);
                                break;
                            // Any other color space stops the whole import with
                            // ArgumentOutOfRangeException, and colors already added stay in the
                            // palette.
                            default:
                                throw new ArgumentOutOfRangeException(string.Format("Found unsupported colorspace {0} in Adobe file {1}.", color.ColorSpace, filename));
                        }
                        // The name read from the file replaces whatever name the factory gave the
                        // new color.
                        result.Name = color.Name;
                        palette.Colors.Add(result);
                    }
                }
            }
        }
    }
}
