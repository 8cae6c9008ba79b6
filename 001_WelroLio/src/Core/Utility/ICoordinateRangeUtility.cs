/*
 * Maps a double from an input CoordinateRange into an output CoordinateRange.
 */
namespace WelroLio.Core.Utility
{
	public interface ICoordinateRangeUtility
	{
		double ConvertValueToRange(CoordinateRange inputRange, CoordinateRange outputRange, double value);
	}
}
