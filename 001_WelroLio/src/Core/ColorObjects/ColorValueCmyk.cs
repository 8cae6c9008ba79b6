/*
 * Stores one CMYK color value: the four channel numbers are set once through the constructors and
 * exposed both as full doubles and as whole numbers rounded for display. The display string is
 * built from the rounded numbers on first read and cached; being non-serialized, the cache is
 * rebuilt after deserialization. The protected constructor lets a subclass such as the CMYK+N
 * value pass its own color space while reusing the channel storage.
 */
namespace WelroLio.Core.ColorObjects
{
    using System;
    using WelroLio.Core.Utility;

    /// <summary>
    /// Represents a C, M, Y, K color value.
    /// </summary>
    [Serializable]
    public class ColorValueCmyk : ColorValue, IColorValueCmyk
    {
        [NonSerialized]
        protected string _displayValue;

        #region Public Properties

        public double Cyan { get; private set; }
        public double Magenta { get; private set; }
        public double Yellow { get; private set; }
        public double Black { get; private set; }

        public double C { get { return this.Cyan; } }
        public double M { get { return this.Magenta; } }
        public double Y { get { return this.Yellow; } }
        public double K { get { return this.Black; } }

        public int DisplayC
        {
            // Rounds to zero decimals before casting, so 12.6 shows as 13 rather than being
            // truncated to 12.
            get { return (int)MathEx.Round(this.C, 0); }
        }

        public int DisplayM
        {
            get { return (int)MathEx.Round(this.M, 0); }
        }

        public int DisplayY
        {
            get { return (int)MathEx.Round(this.Y, 0); }
        }

        public int DisplayK
        {
            get { return (int)MathEx.Round(this.K, 0); }
        }

        public override string DisplayValue
        {
            get
            {
                // For C 12.6, M 0, Y 99.4 and K 5 this caches 13, 0, 99 and 5 joined by
                // DisplayValueSeparator.
                return (this._displayValue ?? (this._displayValue = String.Join(DisplayValueSeparator, new object[] { this.DisplayC, this.DisplayM, this.DisplayY, this.DisplayK })));
            }
        }

        public override string[] CoordinateNames
        {
            // A new array is made on each read, so a caller may change it without affecting other
            // reads.
            get { return new string[] { "C", "M", "Y", "K" }; }
        }

        #endregion

        public ColorValueCmyk(ColorValueGenerated isGenerated, IColorSpec colorSpec, double cyan, double magenta, double yellow, double black)
            : base(ColorSpaces.Cmyk, isGenerated, colorSpec)
        {
            this.SetCmyk(cyan, magenta, yellow, black);
        }

        protected ColorValueCmyk(ColorSpaces colorSpace, ColorValueGenerated isGenerated, IColorSpec colorSpec, double cyan, double magenta, double yellow, double black)
            : base(colorSpace, isGenerated, colorSpec)
        {
            this.SetCmyk(cyan, magenta, yellow, black);
        }

        private void SetCmyk(double cyan, double magenta, double yellow, double black)
        {
            this.Cyan = cyan;
            this.Magenta = magenta;
            this.Yellow = yellow;
            this.Black = black;
        }
    }
}
