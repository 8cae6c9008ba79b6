/*
 * Base for values made of three coordinates, which subclasses rename. It derives coordinates
 * rounded for display and four cached strings: display text in the current culture, display text
 * with the spec's name, and full-precision and rounded log text in the invariant culture. The
 * caches are not serialized and are filled on first read.
 */
using System;
using System.Globalization;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ColorObjects
{
    [Serializable]
    public abstract class ColorValueTristimulus : ColorValue, IColorValueTristimulus
    {
        [NonSerialized]
        private string _displayValue;
        [NonSerialized]
        private string _displayValueWithIlluminant;
        [NonSerialized]
        private string _logValue;
        [NonSerialized]
        private string _logRoundedValue;

        protected ColorValueTristimulus(ColorSpaces colorSpace, ColorValueGenerated isGenerated, IColorSpec colorSpec, double coord1, double coord2, double coord3) : base(colorSpace, isGenerated, colorSpec)
        {
            // The coordinates have private setters and are set only here, so the cached strings
            // cannot go stale through coordinate changes.
            Coord1 = coord1;
            Coord2 = coord2;
            Coord3 = coord3;
        }

        public double Coord1 { get; private set; }

        public double DisplayCoord1
        {
            get
            {
                // Rounded to one decimal place by MathEx.Round, for example 52.37 to 52.4.
                return MathEx.Round(Coord1, 1);
            }
        }

        public double Coord2 { get; private set; }

        public double DisplayCoord2
        {
            get
            {
                return MathEx.Round(Coord2, 1);
            }
        }

        public double Coord3 { get; private set; }

        public double DisplayCoord3
        {
            get
            {
                return MathEx.Round(Coord3, 1);
            }
        }

        public double[] Coords
        {
            get
            {
                // Returns a new array on each call, so changing it does not affect the value.
                return new[] {Coord1, Coord2, Coord3};
            }
        }

        public override string DisplayValue
        {
            get
            {
                // string.Join formats the rounded doubles with the current culture, so the decimal
                // mark varies with locale.
                return _displayValue ??
                    (_displayValue = string.Join(DisplayValueSeparator, DisplayCoord1, DisplayCoord2, DisplayCoord3));
            }
        }

        public string DisplayValueWithIlluminant
        {
            get
            {
                // The spec's Name is captured on first read, so renaming the spec later does not
                // change the cached text.
                return _displayValueWithIlluminant ?? (_displayValueWithIlluminant = string.Format("{0} ({1})",
                    DisplayValue, ColorSpec.Name));
            }
        }

        /// <summary>
        /// Intended for detailed logging output.
        /// </summary>
        public override string LogValue
        {
            get
            {
                // Full-precision coordinates in the invariant culture.
                return _logValue ?? (_logValue = string.Join(DisplayValueSeparator,
                        Coord1.ToString(CultureInfo.InvariantCulture), Coord2.ToString(CultureInfo.InvariantCulture),
                        Coord3.ToString(CultureInfo.InvariantCulture)));
            }
        }

        /// <summary>
        /// Intended for Excel logging output.
        /// </summary>
        public override string LogRoundedValue
        {
            get
            {
                // Same rounding as DisplayValue but in the invariant culture, so 52.37 is written
                // as 52.4 whatever the locale.
                return _logRoundedValue ?? (_logRoundedValue = string.Join(DisplayValueSeparator,
                        DisplayCoord1.ToString(CultureInfo.InvariantCulture),
                        DisplayCoord2.ToString(CultureInfo.InvariantCulture),
                        DisplayCoord3.ToString(CultureInfo.InvariantCulture)));
            }
        }
    }
}
