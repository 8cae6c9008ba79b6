/*
 * Hourly is 1 and Daily is 24. Weekly is 24 × 7 = 168 and Monthly is 24 × 28 = 672, a fixed 28
 * days rather than a calendar month.
 */
namespace WelroLio.Core.TaskProcessing
{
	public enum TimeInterval
	{
		Never = 0,
		Hourly = 1,
		Daily = 24,
		Weekly = (Daily * 7),
		Monthly = (Daily * 28)
	}
}
