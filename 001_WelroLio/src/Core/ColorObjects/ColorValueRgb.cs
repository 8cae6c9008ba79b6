/*
 * RGB values stored as three doubles and read as bytes, with cached display text built from the
 * bytes. ColorValueDisplayRgb adds a display index and a brush for drawing.
 */
using System;

namespace WelroLio.Core.ColorObjects
{
    [Serializable]
    public class ColorValueRgb : ColorValueTristimulus, IColorValueRgb
    {
        [NonSerialized]
        private string _displayValue;

        public ColorValueRgb(ColorSpaces colorSpace, ColorValueGenerated isGenerated, IColorSpec colorSpec, double r, double g, double b) : base(colorSpace, isGenerated, colorSpec, r, g, b)
        {
        }

        public byte R
        {
            get
            {
                // Convert.ToByte rounds to nearest with halves to even, and throws
                // OverflowException when the coordinate rounds outside 0 to 255.
                return Convert.ToByte(Coord1);
            }
        }

        public byte G
        {
            get
            {
                return Convert.ToByte(Coord2);
            }
        }

        public byte B
        {
            get
            {
                return Convert.ToByte(Coord3);
            }
        }

        public override string DisplayValue
        {
            get
            {
                // Cached after the first read and not serialized, so it is rebuilt after
                // deserialization; it uses the rounded byte values.
                return _displayValue ?? (_displayValue = string.Join(DisplayValueSeparator, R, G, B));
            }
        }

        public override string LogValue
        {
            get
            {
                return DisplayValue;
            }
        }

        public override string[] CoordinateNames
        {
            get
            {
                // Only sRgb gets the prefixed names; every other colour space, Rgb included, uses
                // plain R, G, B.
                if(ColorSpace != ColorSpaces.sRgb)
                {
                    return new[] { "R", "G", "B" };
                }
                return new[] {"sR", "sG", "sB"};
            }
        }
    }

    [Serializable]
    public class ColorValueDisplayRgb : ColorValueRgb, IColorValueDisplayRgb
    {
        /// <summary>
        /// Always in ColorSpaces.Rgb. The bytes widen to double exactly, so R, G and B read back
        /// the same bytes.
        /// </summary>
        public ColorValueDisplayRgb(ColorValueGenerated isGenerated, byte r, byte g, byte b, int displayIndex, IColorSpec colorSpec) : base(ColorSpaces.Rgb, isGenerated, colorSpec, r, g, b)
        {
            DisplayIndex = displayIndex;
        }

        public int DisplayIndex { get; private set; }

        /// <summary>
        /// A brush of this display colour, fully opaque, for drawing the colour on screen.
        /// </summary>
        public System.Windows.Media.SolidColorBrush DrawBrush
        {
            // Creates a new brush on every read.
            get { return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(ColorConstants.MaxDrawColorOpacity, R, G, B)); }
        }
    }
}
