/*
 * Holds the sizes, selection, text and gamut-warning settings a color grid is drawn with, as a
 * plain settable bag of values; only SelectionBorderStyle is computed.
 */
using System.Windows.Media;

namespace WelroLio.UI.Controls
{
    public class ColorGridDrawStyle
    {
        public double ColorWidth { get; set; }
        public double ColorHeight { get; set; }

        public double CornerRadius { get; set; }

        public bool UseLightColorSelectionBrush { get; set; }
        public bool ControlHasFocus { get; set; }
        /// <summary>
        /// Combines two flags into one of four styles: light brush and focused gives
        /// LightColorWithFocus, dark brush and not focused gives DarkColorNoFocus, and so on; it is
        /// recomputed on every read.
        /// </summary>
        public SelectionBorderStyles SelectionBorderStyle
        {
            get
            {
                return UseLightColorSelectionBrush
                             ? (ControlHasFocus
                                    ? SelectionBorderStyles.LightColorWithFocus
                                    : SelectionBorderStyles.LightColorNoFocus)
                             : (ControlHasFocus
                                    ? SelectionBorderStyles.DarkColorWithFocus
                                    : SelectionBorderStyles.DarkColorNoFocus);

            }
        }
        public double VirtualSelectionBorderWidth { get; set; }

        public bool ShowNames { get; set; }
        public bool ShowCategories { get; set; }
        /// <summary>
        /// These sizes are stored already scaled; nothing here applies any scale.
        /// </summary>
        public double ScaledNameTextFontSize { get; set; }
        public double ScaledCategoryTextFontSize { get; set; }
        public double ScaledNameTextLineHeight { get; set; }
        public SolidColorBrush TextGrayscaleBrush { get; set; }

        public bool AreDisplayGamutWarningsVisible { get; set; }
        public bool AreBridgeGamutWarningsVisible { get; set; }
        public bool IsOriginalDisplayGamutWarningVisible { get; set; }
    }
}
