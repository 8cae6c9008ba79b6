using System;

namespace WelroLio.Core.Utility
{
	/// <summary>
	/// Groups the number, date and string conversions in one place so every caller parses and
	/// formats them with the same culture.
	/// </summary>
	public interface ICultureConverter
	{
		DateTime ToDateTime(string value);
		double ToDouble(object value);
		double ToDouble(string value);
		double ToDouble(int value);
		int ToInt(string value);
		string ToString(double value);
	}
}
