using System;

namespace WelroLio.Core.Utility
{
    /// <summary>
    /// Rounding for values shown to the user and written to files: halves round away from zero
    /// (2.45 to one digit gives 2.5), not to the even neighbour as Math.Round does by default.
    /// </summary>
    public static class MathEx
    {
        public static double Round(double value, int digits)
        {
            return Math.Round(value, digits, MidpointRounding.AwayFromZero);
        }
    }
}
