using System;

namespace WelroLio.Core.Utility
{
    public static class MathEx
    {
        /// <summary>
        /// Rounds the way values are shown: a midpoint goes away from zero (2.5 gives 3), not to the even neighbour.
        /// </summary>
        public static double Round(double value, int digits)
        {
            return Math.Round(value, digits, MidpointRounding.AwayFromZero);
        }
    }
}
