/*
 * Converts a DateTime to a count of seconds held as a double and back again. A second overload
 * reads the seconds from a string.
 */
using System;

namespace WelroLio.Core.Utility
{
	public interface IDateConverterFromYearBase
	{
		double ConvertToSeconds(DateTime value);
		DateTime ConvertFromSeconds(double seconds);
		DateTime ConvertFromSeconds(string secondsValue);
	}
}
