/*
 * Converts between bool? and its string form, writing null as "NotSet".
 */
namespace WelroLio.Core.Utility
{
    public static class NullableExtensions
    {
        private const string NotSet = "NotSet";

        public static bool IsTrue(this bool? nullableBool)
        {
            return nullableBool.HasValue && nullableBool.Value;
        }

        public static bool? ConvertToNullableBool(this string value)
        {
            // Null, empty, "null" and "notset" in any letter case give null. Anything else goes to
            // bool.Parse, which throws FormatException for text other than true or false.
            if (string.IsNullOrEmpty(value) ||
                value.ToLower() == "null" ||
                value.ToLower() == NotSet.ToLower())
            {
                return null;
            }
            return bool.Parse(value);
        }

        public static string ToNonEmptyString(this bool? value)
        {
            // Round-trips with ConvertToNullableBool: null becomes "NotSet" and true becomes
            // "True".
            return !value.HasValue ? NotSet : value.ToString();
        }
    }
}
