/*
 * Holds a Munsell notation as hue number, hue name, value and chroma. From these it derives a
 * page, a row and a column, plus a cached text form that also serves as the display value.
 */
using System;

namespace WelroLio.Core.ColorObjects
{
    [Serializable]
    public class ColorValueMunsell : ColorValue, IColorValueMunsell
    {
        private const string StringValueFormat = "{0}{1} {2}/{3}";

        private string _page;
        private string _stringValue;

        public ColorValueMunsell(ColorValueGenerated isGenerated, IColorSpec colorSpec, double hue, string hueName, double value, double chroma) : base(ColorSpaces.Munsell, isGenerated, colorSpec)
        {
            Hue = hue;
            HueName = hueName;
            Value = value;
            Chroma = chroma;
        }

        public double Hue { get; private set; }

        public string HueName { get; private set; }

        public double Value { get; private set; }

        public double Chroma { get; private set; }

        public string Page
        {
            get
            {
                // Built once and cached. The hue is rounded by Convert.ToInt32, which rounds
                // halves to even, so hue 2.5 with name "YR" gives page "2YR".
                return _page ?? (_page = Convert.ToInt32(this.Hue) + this.HueName);
            }
        }

        public int Row
        {
            get
            {
                // Rounds to the nearest integer with halves to even: value 7.5 gives row 8, and
                // 6.5 gives 6.
                return Convert.ToInt32(this.Value);
            }
        }

        public int Column
        {
            get
            {
                return Convert.ToInt32(this.Chroma);
            }
        }

        public string StringValue
        {
            get
            {
                // Cached on first read: hue 5, name "R", value 4 and chroma 14 give "5R 4/14". The
                // numbers are formatted with the current culture.
                return _stringValue ?? (_stringValue = string.Format(StringValueFormat, Hue, HueName, Value, Chroma));
            }
        }

        public override string DisplayValue
        {
            get
            {
                return StringValue;
            }
        }

        public override string[] CoordinateNames
        {
            get
            {
                return new[] {"Hue", "Value", "Chroma"};
            }
        }
    }
}
