/*
 * Turns a palette and a color, bound together through a multi-binding, into a ColorInfoItem whose
 * key-value groups feed the color info view. Convert sets the name, description and display gamut
 * flag, then calls four helpers in a fixed order, so the groups appear as reference values, ink
 * formulations, bridge or reference CMYK, and debug values. Each helper adds at most one group and
 * skips it when the color lacks the data. The options model fetched at construction decides
 * whether hidden Lab and LCh values and the debug group are shown. PadValues and PadValuesDecimal
 * format numbers into fixed-width columns.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Data;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.UI.Core;
using WelroLio.UI.Controls;
using WelroLio.Properties;

namespace WelroLio.UI.Converters
{
    [InjectedSingleton]
    public class ColorInfoItemMultiConverter : IColorInfoItemMultiConverter, IMultiValueConverter
    {
        /// <summary>
        /// Resolves the options model from the container once; its CanShowHiddenColorValues is then
        /// read on each conversion rather than copied here.
        /// </summary>
        public ColorInfoItemMultiConverter()
        {
            _optionsModel = InjectionContainerHolder.GetInstance<IOptionsModel>();
        }

        #region Constants

        /// <summary>
        /// Used as the group heading for reference CMYK values when the color has no bridge info
        /// key; unlike the other headings it does not come from the localized resources.
        /// </summary>
        public const string ZenviraColorBridgeHeader = "ZENVIRA Color Bridge";
        // size constants for formatting
        private const int ValueCharWidth = 4;

        #endregion

        #region Private Fields

        private readonly IOptionsModel _optionsModel;
        #endregion

        #region IMultiValueConverter Members

        /// <see cref="T:IMultiValueConverter"/>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Fewer than two bound values yields null, while a null palette or color yields
            // UnsetValue so the binding falls back to its FallbackValue; the binding must supply
            // the palette first and the color second, or the casts below throw.
            if (values == null || values.Length < 2)
                return null;

            var palette = (IPalette)values[0];
            var color = (IColor)values[1];
            
            if (color == null || palette == null)
                return DependencyProperty.UnsetValue;

            var colorInfoItem = new ColorInfoItem
                                {
                                    Name = color.NameWithCompany, 
                                    Description = color.Description, 
                                    IsOutOfGamutForDisplay = color.IsOutOfGamutForDisplay
                                };

            // Each helper appends its group to KeyValueGroups, and that list order is the display
            // order, so the order of these calls sets the order on screen.
            AddReferenceKeyValues(color, colorInfoItem);
            AddInkFormulaValues(color, colorInfoItem);
            AddBridgeOrReferenceCmykKeyValues(color, palette, colorInfoItem);
            AddDebugValues(color, colorInfoItem);

            return colorInfoItem;
        }

        private static void AddReferenceKeyValues(IColor color, ColorInfoItem colorInfoItem)
        {
            // add the reference values
            var keyValues = new ListInfoGroup<KeyValueListInfoItem>();
            // The master standard row is added only when a name is present, so a color without one
            // starts with its sRGB row.
            if (!string.IsNullOrEmpty(color.MasterStandardName))
                // sometimes NameWithCompany is not the "name" - see example with Inclusive Inks
                keyValues.Items.Add(new KeyValueListInfoItem(Resources.ColorInfoItemConverter_MasterStandard, color.MasterStandardName));
            var colorValues = color.ColorValues;
            if (colorValues.HasSrgb)
            {
                var rgb = colorValues.Srgb;
                // sRGB channels are rounded to whole numbers in four-character columns; for
                // example 255, 0 and 12.6 give " 255   0  13".
                keyValues.Items.Add(new KeyValueListInfoItem("sRGB", PadValues(rgb.R, rgb.G, rgb.B)));
            }
            if (colorValues.HasHtml)
                keyValues.Items.Add(new KeyValueListInfoItem("HTML", colorValues.Html.Value));

            // The group has no Name, so KeyValueContentTemplateSelector picks NoNameDataTemplate
            // for it; it is left out entirely when no row was added.
            if (keyValues.Items.Count > 0)
                colorInfoItem.KeyValueGroups.Add(keyValues);
        }

        private static void AddInkFormulaValues(IColor color, ColorInfoItem colorInfoItem)
        {
            if (!color.HasInkFormulations)
                return;

            var keyValues = new ListInfoGroup<KeyValueListInfoItem>
                            {
                                Name = Resources.ColorInfoItemConverter_InkFormulationsHeader
                            };
            // The named group is attached before it is filled and gets one row per ink, in the
            // order InkFormulations yields them.
            colorInfoItem.KeyValueGroups.Add(keyValues);
            foreach (var ink in color.InkFormulations)
                keyValues.Items.Add(new KeyValueListInfoItem(ink.InkName, ink.PercentageDisplay));
        }

        private void AddBridgeOrReferenceCmykKeyValues(IColor color, IPalette palette, ColorInfoItem colorInfoItem)
        {
            // A bridge info key takes precedence, so reference CMYK is then never shown, even when
            // the bridge group itself is skipped for lack of bridge conditions.
            if (color.HasBridgeInfoKey)
            {
                AddBridgeKeyValues(color, palette, colorInfoItem);
                return;
            }
            if (color.ColorValues.HasCmyk)
                AddReferenceCmykKeyValues(color, colorInfoItem);
        }

        private void AddBridgeKeyValues(IColor color, IPalette palette, ColorInfoItem colorInfoItem)
        {
            var bridgeConditions = palette.BridgeConditions;
            // Without bridge conditions on the palette, no bridge group is added at all.
            if (bridgeConditions == null)
                return;

            var keyValues = new ListInfoGroup<KeyValueListInfoItem>
                            {
                                Name = string.Format(Resources.ColorInfoItemConverter_BridgeHeader, bridgeConditions.LightingSpec)
                            };
            colorInfoItem.KeyValueGroups.Add(keyValues);
            keyValues.Items.Add(new KeyValueListInfoItem(Resources.ColorInfoItemConverter_ProfileHeader, color.BridgeToItemName));
            keyValues.Items.Add(new KeyValueListInfoItem(Resources.ColorInfoItemConverter_DeltaEToleranceHeader, bridgeConditions.DeltaETolerance.Name));

            // add the preferred color space
            var colorValueDictionary = color.BridgeColor.ColorValues;
            KeyValueListInfoItem colorValueItem;
            // The first color space found wins, checked as RGB, then CMYK, then CMYK+N; a bridge
            // color with none of these makes Convert throw.
            if (colorValueDictionary.HasRgb)
            {
                // NOTE: This isn't currently supported, but will be assuming that a bridge color can ever be in Rgb space.
                var colorValue = colorValueDictionary.Rgb;
                colorValueItem = new KeyValueListInfoItem(Resources.ColorSpace_Rgb, PadValues(colorValue.R, colorValue.G, colorValue.B));
            }
            else if (colorValueDictionary.HasCmyk)
            {
                var colorValue = colorValueDictionary.Cmyk;
                colorValueItem = new KeyValueListInfoItem(Resources.ColorSpace_Cmyk, PadValues(colorValue.DisplayC, colorValue.DisplayM, colorValue.DisplayY, colorValue.DisplayK));
            }
            else if (colorValueDictionary.HasCmykPlusN)
            {
                var colorValue = colorValueDictionary.CmykPlusN;
                // ValueCount picks the label and how many extra channels follow C, M, Y and K; for
                // example 6 gives the six-color label with Color5Value and Color6Value. Counts
                // outside 5 to 8 throw.
                switch (colorValue.ValueCount)
                {
                    case 5:
                        colorValueItem = new KeyValueListInfoItem(Resources.ColorSpace_FiveColor, PadValues(colorValue.C, colorValue.M, colorValue.Y, colorValue.K, colorValue.Color5Value));
                        break;
                    case 6:
                        colorValueItem = new KeyValueListInfoItem(Resources.ColorSpace_SixColor, PadValues(colorValue.C, colorValue.M, colorValue.Y, colorValue.K, colorValue.Color5Value, colorValue.Color6Value));
                        break;
                    case 7:
                        colorValueItem = new KeyValueListInfoItem(Resources.ColorSpace_SevenColor, PadValues(colorValue.C, colorValue.M, colorValue.Y, colorValue.K, colorValue.Color5Value, colorValue.Color6Value, colorValue.Color7Value));
                        break;
                    case 8:
                        colorValueItem = new KeyValueListInfoItem(Resources.ColorSpace_EightColor, PadValues(colorValue.C, colorValue.M, colorValue.Y, colorValue.K, colorValue.Color5Value, colorValue.Color6Value, colorValue.Color7Value, colorValue.Color8Value));
                        break;
                    default:
                        throw new ApplicationException("CMYK+N must have between 5 and 8 colors.");
                }
            }
            else
                throw new ApplicationException("No support bridge color space detected.");
            // add gamut warning if necessary
            if (color.IsBridgeOutOfGamut ?? false)
            {
                // A null IsBridgeOutOfGamut counts as in gamut; only true marks the row as a
                // warning with a tooltip.
                colorValueItem.IsWarning = true;
                colorValueItem.ToolTip = Resources.ColorInfoItemConverter_BridgeGamutWarning;
            }
            keyValues.Items.Add(colorValueItem);

            // These Lab and LCh rows come from the bridge color, while the debug group shows the
            // original color's own values.
            if (_optionsModel.CanShowHiddenColorValues)
            {
                if (colorValueDictionary.HasLab)
                {
                    var labValue = colorValueDictionary.BestLab;
                    keyValues.Items.Add(new KeyValueListInfoItem("L*a*b*", PadValuesDecimal(labValue.L, labValue.A, labValue.B)));
                }
                if (colorValueDictionary.HasLch)
                {
                    // show the computed L_C_h values
                    var lchValue = colorValueDictionary.BestLch;
                    keyValues.Items.Add(new KeyValueListInfoItem("L*C*h", PadValuesDecimal(lchValue.L, lchValue.C, lchValue.H)));
                }
            }
        }

        private static void AddReferenceCmykKeyValues(IColor color, ColorInfoItem colorInfoItem)
        {
            var keyValues = new ListInfoGroup<KeyValueListInfoItem>
                          {
                              Name = ZenviraColorBridgeHeader
                          };
            colorInfoItem.KeyValueGroups.Add(keyValues);
            var cmykValue = color.ColorValues.Cmyk;
            keyValues.Items.Add(new KeyValueListInfoItem(Resources.ColorSpace_Cmyk, PadValues(cmykValue.DisplayC, cmykValue.DisplayM, cmykValue.DisplayY, cmykValue.DisplayK)));
        }

        private static string PadValues(params double[] values)
        {
            var sb = new StringBuilder();
            // Each value is rounded by "##0" and left-padded to ValueCharWidth; a value already
            // four or more characters long, such as 1000 or -100, gets no leading space.
            foreach (var value in values)
                sb.Append(string.Format("{0}", value.ToString("##0")).PadLeft(ValueCharWidth));
            return sb.ToString();
        }

        private static string PadValuesDecimal(params double[] values)
        {
            var sb = new StringBuilder();
            // Three more characters hold the decimal separator and two decimals: 53.456 becomes "
            // 53.46". ToString uses the current culture, so the separator may be a comma.
            const int valueCharWidth = ValueCharWidth + 3;
            foreach (var value in values)
                sb.Append(string.Format("{0}", value.ToString("##0.00")).PadLeft(valueCharWidth));
            return sb.ToString();
        }

        private void AddDebugValues(IColor color, ColorInfoItem colorInfoItem)
        {
            // show the hidden color values if required
            if (!_optionsModel.CanShowHiddenColorValues)
                return;
            
            // Appended last, after any bridge or reference CMYK group.
            var keyValues = new ListInfoGroup<KeyValueListInfoItem>
                            {
                                Name = "Debug"
                            };
            keyValues.Items.Add(new KeyValueListInfoItem("ID", color.ObjectId));
            var colorValueDictionary = color.ColorValues;
            if (colorValueDictionary.HasLab)
            {
                var labValue = colorValueDictionary.BestLab;
                keyValues.Items.Add(new KeyValueListInfoItem("L*a*b*", PadValuesDecimal(labValue.L, labValue.A, labValue.B)));
            }
            if (colorValueDictionary.HasLch)
            {
                var lchValue = colorValueDictionary.BestLch;
                keyValues.Items.Add(new KeyValueListInfoItem("L*C*h", PadValuesDecimal(lchValue.L, lchValue.C, lchValue.H)));
            }
            keyValues.Items.Add(new KeyValueListInfoItem("Version", color.VersionNumber.ToString()));
            // A color without tints shows 0 without reading Tints.
            keyValues.Items.Add(new KeyValueListInfoItem("Tints", color.HasTints ? color.Tints.Count.ToString() : "0"));
            colorInfoItem.KeyValueGroups.Add(keyValues);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Conversion is one-way; a binding that writes back to the source reaches this throw.
            throw new NotImplementedException();
        }

        #endregion
    }
}
