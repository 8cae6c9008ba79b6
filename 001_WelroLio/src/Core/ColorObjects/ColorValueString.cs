/*
 * Colour values made of a single string; the HTML subtype shows its value with a leading '#'.
 */
using System;

namespace WelroLio.Core.ColorObjects
{
    [Serializable]
    public abstract class ColorValueString : ColorValue, IColorValueString
    {
        protected ColorValueString(ColorSpaces colorSpace, ColorValueGenerated isGenerated, IColorSpec colorSpec, string stringValue) : base(colorSpace, isGenerated, colorSpec)
        {
            Value = stringValue;
        }

        public string Value { get; private set; }

        public override string DisplayValue
        {
            get
            {
                // Returns the stored string unchanged; subclasses such as ColorValueHtml add their
                // own formatting.
                return Value;
            }
        }
    }

    [Serializable]
    public class ColorValueHtml : ColorValueString, IColorValueHtml
    {
        [NonSerialized]
        private string _displayValue;

        public ColorValueHtml(ColorValueGenerated isGenerated, IColorSpec colorSpec, string htmlValue) : base(ColorSpaces.Html, isGenerated, colorSpec, htmlValue)
        {
        }

        public override string DisplayValue
        {
            get
            {
                // Cached on first read. The '#' is added here, so a stored value of "FF8800"
                // displays as "#FF8800".
                return _displayValue ?? (_displayValue = "#" + Value);
            }
        }

        public override string[] CoordinateNames
        {
            get
            {
                // A single coordinate, named after the colour space.
                return new[] {ColorSpace.ToString()};
            }
        }
    }
}
