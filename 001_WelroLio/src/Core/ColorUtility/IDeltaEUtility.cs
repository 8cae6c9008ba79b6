using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.ColorUtility
{
    /// <summary>
    /// Computes color differences under a given delta E tolerance.
    /// </summary>
    public interface IDeltaEUtility
    {
        /// <summary>
        /// Delta E between two colors, where lighting spec selects which color values are compared
        /// and tolerance supplies the formula and weights.
        /// </summary>
        double GetColorDeltaE(IColor color1, IColor color2, IDeltaETolerance deltaETolerance, IColorSpec lightingSpec);

        double GetColorDeltaE(IColor color1, IColor color2, IDeltaETolerance deltaETolerance);

        /// <summary>
        /// Compute the LAB delta E value between two LAB values, using the supplied
        /// tolerance spec to resolve any interdependencies (i.e., dE2000).
        /// </summary>
        /// <param name="deltaETolerance">Tolerance paramaters, e.g., "dE2000", which also is used to pass weights.</param>
        double GetLabDeltaE(double lab1L, double lab1A, double lab1B,
            double lab2L, double lab2A, double lab2B,
            IDeltaETolerance deltaETolerance);
    }
}
