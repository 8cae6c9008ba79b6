namespace WelroLio.Core.Interop
{
    /// <summary>
    /// A date and time value as returned from Prism.
    /// </summary>
    public struct XRDateTime
    {
        public int year;
        public int month;
        public int day;
        public int hour;
        public int minute;
        public int second;

        /// <summary>
        /// Returns this date and time as a string.
        /// </summary>
        /// <returns>The date and time as a string.</returns>
        public override string ToString()
        {
            // Prints the date as day\month\year with backslashes and no zero padding, for example
            // 7\3\2019 9:5:0.
            return string.Format("{0}\\{1}\\{2} {3}:{4}:{5}", day, month, year, hour, minute, second);
        }
    }
}
