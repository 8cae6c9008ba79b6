/*
 * Extends a CMYK value with up to four more named channels, numbered 5 to 8, and a ValueCount
 * saying how many of the eight channels are in use. Unlike the four base channels, the extra names
 * and values have public setters, and ValueCount must be set separately after construction.
 * DisplayValue then joins the rounded channels up to ValueCount and caches the result in the base
 * class's field.
 */
namespace WelroLio.Core.ColorObjects
{
    using System;
    using WelroLio.Core.Config;
    using WelroLio.Core.Utility;

    /// <summary>
    /// Represents a C, M, Y, K, +N color value.
    /// </summary>
    [Serializable]
    [InjectedSingleton]
    public class ColorValueCmykPlusN : ColorValueCmyk, IColorValueCmykPlusN
    {
        #region Public Properties

        private int _valueCount;
        public int ValueCount
        {
            get { return (this._valueCount); }
            set
            {
                // Only 5 to 8 channels are allowed; any other count throws and leaves the previous
                // count in place.
                if (value < 5 || value > 8)
                {
                    throw new ArgumentOutOfRangeException("value", "CMYK+N must have between 5 and 8 colors.");
                }

                this._valueCount = value;
            }
        }

        public string Color5Name { get; set; }

        public double Color5Value { get; set; }

        public int DisplayColor5Value
        {
            get { return (int)MathEx.Round(this.Color5Value, 0); }
        }

        public string Color6Name { get; set; }

        public double Color6Value { get; set; }

        public int DisplayColor6Value
        {
            get { return (int)MathEx.Round(this.Color6Value, 0); }
        }

        public string Color7Name { get; set; }

        public double Color7Value { get; set; }

        public int DisplayColor7Value
        {
            get { return (int)MathEx.Round(this.Color7Value, 0); }
        }

        public string Color8Name { get; set; }

        public double Color8Value { get; set; }

        public int DisplayColor8Value
        {
            get { return (int)MathEx.Round(this.Color8Value, 0); }
        }

        /// <summary>
        /// Returns the raw channel for 5 to 8 without checking ValueCount, so asking for channel 8
        /// of a five-channel value gives Color8Value, which is 0 unless set.
        /// </summary>
        public double GetColorValue(int valueNumber)
        {
            switch (valueNumber)
            {
                case 5:
                    return (this.Color5Value);
                case 6:
                    return (this.Color6Value);
                case 7:
                    return (this.Color7Value);
                case 8:
                    return (this.Color8Value);
            }

            throw new ApplicationException("CMYK+N must have between 5 and 8 colors.");
        }

        public override string DisplayValue
        {
            get
            {
                // Once built, the string is returned as is; values or ValueCount changed after the
                // first read do not alter it.
                if(_displayValue != null)
                {
                    return _displayValue;
                }

                // ValueCount is 0 until set, so reading DisplayValue before setting it throws.
                // With ValueCount 6, C 10, M 20, Y 30, K 0, Color5Value 45.2 and Color6Value 7.7,
                // the result is 10, 20, 30, 0, 45 and 8 joined by DisplayValueSeparator.
                switch (this.ValueCount)
                {
                    case 5:
                        _displayValue = String.Join(DisplayValueSeparator, new object[] { this.DisplayC, this.DisplayM, this.DisplayY, this.DisplayK, this.DisplayColor5Value });
                        break;
                    case 6:
                        _displayValue = String.Join(DisplayValueSeparator, new object[] { this.DisplayC, this.DisplayM, this.DisplayY, this.DisplayK, this.DisplayColor5Value, this.DisplayColor6Value });
                        break;
                    case 7:
                        _displayValue = String.Join(DisplayValueSeparator, new object[] { this.DisplayC, this.DisplayM, this.DisplayY, this.DisplayK, this.DisplayColor5Value, this.DisplayColor6Value, this.DisplayColor7Value });
                        break;
                    case 8:
                        _displayValue = String.Join(DisplayValueSeparator, new object[] { this.DisplayC, this.DisplayM, this.DisplayY, this.DisplayK, this.DisplayColor5Value, this.DisplayColor6Value, this.DisplayColor7Value, this.DisplayColor8Value });
                        break;
                    default:
                        throw new ApplicationException("CMYK+N must have between 5 and 8 colors.");
                }

                return _displayValue;
            }
        }

        #endregion

        /// <summary>
        /// Passes the CmykPlusN color space to the protected base constructor; ValueCount and
        /// channels 5 to 8 are left at their defaults.
        /// </summary>
        public ColorValueCmykPlusN(ColorValueGenerated isGenerated, IColorSpec colorSpec, double cyan, double magenta, double yellow, double black)
            : base(ColorSpaces.CmykPlusN, isGenerated, colorSpec, cyan, magenta, yellow, black)
        {
        }
    }
}
