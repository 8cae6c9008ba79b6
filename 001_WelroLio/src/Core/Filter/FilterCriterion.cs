/*
 * Defines a fixed set of named filter tests as static instances, each either a string test or a
 * date test. Each instance stores one delegate and looks up its display name in the resources
 * under "FilterCriterion_" plus its key. ToString returns the key, not the display name.
 */
using System;
using WelroLio.Properties;

namespace WelroLio.Core.Filter
{
	public class FilterCriterion
	{
		private const string DisplayNameResourceKeyFormat = "FilterCriterion_{0}";
		private readonly string _displayNameKey;


		// We want to compare to just the Date portion of the date, not the Time.
		// Reasoning: user is focused on the day, not the MS, which is what adding
		// in the Time would do.
		private static DateTime IgnoreTime(DateTime dateTimeValue) 
		{
			// Drops the time of day, so 3 May 09:15 and 3 May 23:59 both become 3 May 00:00 and
			// compare equal.
			return new DateTime(dateTimeValue.Year, dateTimeValue.Month, dateTimeValue.Day);
		}

		// Reasoning: differentiate between the strings that begin with,
		// end with or contain the filter string.
		public static readonly FilterCriterion
String_StartsWith = new FilterCriterion(
			"String_StartsWith", (stringValue, filterValue)
				=> 
				stringValue != null &&
				stringValue.StartsWith(filterValue, StringComparison.InvariantCultureIgnoreCase));

		/// <summary>
		/// Matches when the filter text occurs anywhere in the value; a null value never matches,
		/// and case is ignored under the invariant culture.
		/// </summary>
		public static readonly FilterCriterion
String_Contains = new FilterCriterion(
			"String_Contains", (stringValue, filterValue)
				=> 
				stringValue != null &&
				stringValue.IndexOf(filterValue, StringComparison.InvariantCultureIgnoreCase) > -1);

		public static readonly FilterCriterion
String_IsEqualTo = new FilterCriterion(
"String_IsEqualTo", (stringValue, filterValue)
	=>
	stringValue != null &&
	stringValue.Equals(filterValue, StringComparison.InvariantCultureIgnoreCase));

		public static readonly FilterCriterion
String_EndsWith = new FilterCriterion(
			"String_EndsWith", (stringValue, filterValue)
				=> 
				stringValue != null &&
				stringValue.EndsWith(filterValue, StringComparison.InvariantCultureIgnoreCase));

		/// <summary>
		/// Unlike Date_On, this compares the full date and time, so a value of 3 May 10:00 is not
		/// before a filter of 3 May 00:00.
		/// </summary>
		public static readonly FilterCriterion
Date_Before = new FilterCriterion(
			"Date_Before", (dateTimeValue, filterValue)
				=> 
				DateTime.Compare(dateTimeValue, filterValue) < 0);

        public static readonly FilterCriterion
Date_On = new FilterCriterion(
            "Date_On", (dateTimeValue, filterValue)
                => 
                DateTime.Equals(IgnoreTime(dateTimeValue), IgnoreTime(filterValue)));

        public static readonly FilterCriterion
Date_After = new FilterCriterion(
			"Date_After", (dateTimeValue, filterValue)
				=> 
				DateTime.Compare(dateTimeValue, filterValue) > 0);

		/// <summary>
		/// The delegate's type picks the overload, so a string criterion leaves
		/// MatchesDateTimeFilter null and a date criterion leaves MatchesStringFilter null.
		/// </summary>
		private FilterCriterion(string displayNameKey, Func<string, string, bool> matchesStringFilter) : this(displayNameKey) {
			MatchesStringFilter = matchesStringFilter; }

		private FilterCriterion(string displayNameKey, Func<DateTime, DateTime, bool> matchesDateTimeFilter) : this(displayNameKey)
		{
			MatchesDateTimeFilter = matchesDateTimeFilter;
		}

		private FilterCriterion(string displayNameKey)
		{
			_displayNameKey = displayNameKey;
			var displayNameResourceKey = string.Format(DisplayNameResourceKeyFormat, displayNameKey);
			DisplayName = Resources.ResourceManager.GetString(displayNameResourceKey);
		}

		public string DisplayName
		{
			get; 
			private set;
		}

		public Func<string, string, bool> MatchesStringFilter
		{
			get;
			private set;
		}

		public Func<DateTime, DateTime, bool> MatchesDateTimeFilter
		{
			get;
			private set;
		}

		public override string ToString() {
			return _displayNameKey; }
	}
}
