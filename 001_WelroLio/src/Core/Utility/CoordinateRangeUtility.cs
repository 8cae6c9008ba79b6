/*
 * Maps a value linearly from one coordinate range onto another.
 */
using WelroLio.Core.Config;

namespace WelroLio.Core.Utility
{
    [InjectedSingleton]
    public class CoordinateRangeUtility : ICoordinateRangeUtility
    {
        public double ConvertValueToRange(CoordinateRange inputRange, CoordinateRange outputRange, double value)
        {
            // When the two ranges are equal the arithmetic is skipped and the value comes back
            // unchanged.
            if (inputRange.Equals(outputRange))
            {
                return value;
            }

            double inputRangeSize = inputRange.Size;
            double outputRangeSize = outputRange.Size;

            // Example: input 0..10, output 100..200 and value 2.5 give 0.25, then 0.25*100+100 =
            // 125. Values outside the input range extrapolate past the output bounds.
            double normalizedValue = (value - inputRange.Minimum) / inputRangeSize;

            double mappedValue = normalizedValue * outputRangeSize + outputRange.Minimum;

            return mappedValue;
        }
    }
}
