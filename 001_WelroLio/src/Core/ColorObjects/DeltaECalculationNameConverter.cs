using WelroLio.Core.Config;

namespace WelroLio.Core.ColorObjects
{
    /// <summary>
    /// Converts Delta E calculation types to and from their display names.
    /// </summary>
    [InjectedSingleton]
    public sealed class DeltaECalculationNameConverter : IDeltaECalculationNameConverter
    {
        #region Private Constants

        /// <summary>
        /// The converter upper-cases its input before these comparisons, so matching depends on the
        /// upper-cased form of each constant.
        /// </summary>
        private const string CIE2000 = "CIE 2000";
        private const string CIE94 = "CIE 94";
        private const string CMC = "CMC";
        private const string LabCH = "CIE L*a*b*";

        #endregion
        #region methods

        /// <summary>
        /// Delta E string to calculation enum
        /// </summary>
        ///
        /// <param name="deStringValue">The De string value.</param>
        ///
        /// <exception cref="System.ArgumentNullException">Thrown when an argument null error condition
        ///  occurs.</exception>
        ///
        /// <returns>
        /// The calculated delta calculation from string.
        /// </returns>
        public DeltaECalculations GetDeltaCalculationFromString(string deStringValue)
        {
            if (deStringValue == null)
            {
                throw new System.ArgumentNullException("deStringValue");
            }
            else
            {
                // ToUpper uses the current culture, so the upper-cased text can differ between
                // cultures.
                switch (deStringValue.ToUpper())
                {
                    case CIE94:
                        {
                            return DeltaECalculations.CIE94;
                        }
                    case CIE2000:
                        {
                            return DeltaECalculations.CIE2000;
                        }
                    case CMC:
                        {
                            return DeltaECalculations.CMC;
                        }
                    case LabCH:
                        {
                            return DeltaECalculations.LabCH;
                        }
                }
            }

            // This is the fallback for every unmatched name, so a misspelt setting reads back as
            // LabCH without any error.
            return DeltaECalculations.LabCH;
        }

        /// <summary>
        /// Delta E enum to string
        /// </summary>
        ///
        /// <param name="deEnumValue">The De enum value.</param>
        ///
        /// <exception cref="System.ArgumentException">Thrown when one or more arguments have unsupported or
        ///  illegal values.</exception>
        ///
        /// <returns>
        /// The delta e string from enum.
        /// </returns>
        public string GetDeltaEStringFromEnum(DeltaECalculations deEnumValue)
        {
            switch (deEnumValue)
            {
                case DeltaECalculations.CIE94:
                    {
                        return CIE94;
                    }
                case DeltaECalculations.CIE2000:
                    {
                        return CIE2000;
                    }
                case DeltaECalculations.CMC:
                    {
                        return CMC;
                    }
                case DeltaECalculations.LabCH:
                    {
                        return LabCH;
                    }
                default:
                    {
                        throw new System.ArgumentException("Invalid Delta E value.");
                    }
            }
        }

        #endregion
    }
}
