using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.ColorUtility
{
    /// <summary>
    /// Interface for object that can determine out-of-display-gamut condition for colors.
    /// </summary>
    public interface IDisplayColorChecker
    {
        /// <summary>
        /// Checks a color against display gamut conditions, marking whether it can be shown on the
        /// display within tolerance.
        /// </summary>
        void CheckForDisplayValues(IColor color, DisplayGamutConditionsSet displayGamutConditionsSet);
    }
}
