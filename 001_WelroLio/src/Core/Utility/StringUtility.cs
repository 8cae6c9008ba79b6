/*
 * Small shared helpers for singular or plural text, filtering characters by code point, formatting
 * byte counts, culture-independent parsing, and converting between bytes, hex text and encoded
 * strings. No member keeps state, so calls can come in any order from any thread.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using WelroLio.Core.Config;

namespace WelroLio.Core.Utility
{
    [InjectedSingleton]
    public class StringUtility : IStringUtility
    {
        /// <summary>
        /// The last character the standard PDF fonts and the printer's text can draw (Latin-1).
        /// </summary>
        private const char LastLowUnicodeChar = '\u00FF';
        /// <summary>
        /// StripNonLowAsciiChars keeps characters up to this code point (0–127) and drops
        /// everything above it.
        /// </summary>
        private const char LastLowAsciiChar = '\u007F';

        public string ChooseStringBasedOnCount(int count, string oneItemString, string multiItemString)
        {
            // Only a count of exactly one gets the singular text; zero and negative counts get the
            // plural.
            return count == 1 ? oneItemString : multiItemString;
        }

        public bool ContainsHighUnicodeChars(string value)
        {
            return value != null && value.Any(c => c > LastLowUnicodeChar);
        }

        public string StripNonLowAsciiChars(string value)
        {
            return value == null ? null : new string(value.Where(c => c <= LastLowAsciiChar).ToArray());
        }

        public string GetFormattedByteSize(long size)
        {
            string[] units = { "KB", "MB", "GB", "TB" };
            // Sizes below 1024 show the raw count. From 1024 up, the value is divided by 1024
            // until it is under 1024 or reaches TB, keeping at most one decimal: 1536 gives "1.5
            // KB" and 1048576 gives "1 MB".
            if (size < 1024)
                return string.Format("{0} bytes", size);
            double scaled = size;
            var unit = -1;
            while (scaled >= 1024 && unit < units.Length - 1)
            {
                scaled /= 1024;
                unit++;
            }
            return string.Format("{0:0.#} {1}", scaled, units[unit]);
        }

        public int ParseInt(string str)
        {
            return int.Parse(str, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        public double ParseDouble(string str)
        {
            // With the invariant culture, "." is the decimal point whatever the user's locale is.
            return double.Parse(str, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        public int ParseHex(string hexString)
        {
            // HexNumber accepts bare hex digits such as "1F" (31); a "0x" prefix makes Parse
            // throw.
            return int.Parse(hexString, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        }

        public int ParseHex(byte[] data, bool isLittleEndian)
        {
            var bytes = isLittleEndian ? data.Reverse() : data;
            // Bytes are folded in most significant first, so {0x01, 0x02} gives 258, or 513 once
            // little-endian order reverses them.
            return bytes.Aggregate(0, (value, b) => (value << 8) | b);
        }

        public string ConvertToHex(byte[] data, string hexFormatString = "{0:X2}")
        {
            var builder = new StringBuilder();
            foreach (var b in data)
                builder.AppendFormat(CultureInfo.InvariantCulture, hexFormatString, b);
            return builder.ToString();
        }

        public string ReverseHexString(string hexString)
        {
            var builder = new StringBuilder(hexString.Length);
            // Reverses byte order by copying two-character pairs from the end, so "A1B2C3" becomes
            // "C3B2A1".
            for (var i = hexString.Length - 2; i >= 0; i -= 2)
                builder.Append(hexString, i, 2);
            return builder.ToString();
        }

        public string ConvertAsciiBytes(byte[] data)
        {
            return Encoding.ASCII.GetString(data);
        }

        public string ConvertUtf8Bytes(byte[] data)
        {
            return Encoding.UTF8.GetString(data);
        }

        public string ConvertUnicodeBytes(byte[] data)
        {
            return Encoding.Unicode.GetString(data);
        }

        public byte[] ConvertToUtf8Bytes(string str)
        {
            return Encoding.UTF8.GetBytes(str);
        }
    }
}
