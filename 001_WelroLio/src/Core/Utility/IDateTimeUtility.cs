/*
 * Gathers local and UTC now, today and its last moment, directory-style timestamp strings, the UTC
 * offset, a negative-span check and local-to-UTC date parsing behind one interface.
 */
using System;

namespace WelroLio.Core.Utility
{
	public interface IDateTimeUtility
	{
		DateTime Now { get; }
		DateTime NowUtc { get; }
		string NowDirFormat { get; }
		DateTime Today { get; }
		string NowLongDirFormat { get; }
		DateTime LastDateTimeToday { get; }
		TimeSpan OffsetFromUtc { get; }
		bool IsTimeSpanNegative(TimeSpan timeSpan);
		DateTime ParseLocalDateStringToUtc(string dateTimeValue);
	}
}
