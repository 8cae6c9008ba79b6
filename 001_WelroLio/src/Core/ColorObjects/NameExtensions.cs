using System;

namespace WelroLio.Core.ColorObjects
{
    public static class NameExtensions
    {

        /// <summary>
        /// This matches any name starting with the word, for example "ZenviraBlue". It returns
        /// false for null or empty.
        /// </summary>
        public static bool NameStartsWithZenvira(this string name)
        {
            return !string.IsNullOrEmpty(name) && name.StartsWith("ZENVIRA", StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// A trailing space is required, so "Zenvira Blue" matches and "ZenviraBlue" does not.
        /// </summary>
        public static bool NameHasZenviraPrefix(this string name)
        {
            return !string.IsNullOrEmpty(name) && name.StartsWith("ZENVIRA ", StringComparison.InvariantCultureIgnoreCase);
        }

        public static bool NameIsZenvira(this string name)
        {
            return !string.IsNullOrEmpty(name) && name.Equals("ZENVIRA", StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
