/*
 * Wraps System.Enum calls for a struct type T so that parsing and value listing return T directly.
 * T is not constrained to enums, so a non-enum struct throws ArgumentException when these calls
 * run.
 */
namespace WelroLio.Core.Utility
{
    using System;
    using System.Collections.Generic;

    public static class Enum<T> where T : struct
    {
        public static T Parse(string value)
        {
            // Case-sensitive; unknown names throw ArgumentException, while numeric strings are
            // accepted even when undefined.
            return (T)Enum.Parse(typeof(T), value);
        }

        public static T Parse(string value, bool ignoreCase)
        {
            return (T)Enum.Parse(typeof(T), value, ignoreCase);
        }

        public static IList<T> GetValues()
        {
            IList<T> results = new List<T>();
            // Values come back in the order Enum.GetValues returns them.
            foreach (object val in Enum.GetValues(typeof(T)))
            {
                results.Add((T)val);
            }
            return results;
        }

        public static string GetName(T value)
        {
            return Enum.GetName(typeof (T), value);
        }

        public static bool IsDefined(object value)
        {
            return Enum.IsDefined(typeof (T), value);
        }

        public static void SetOrThrow(string value, Action<T> setAction)
        {
            T valueAsEnum;
            // setAction runs only when parsing succeeds; otherwise the exception names the type
            // and the rejected text.
            if (Enum.TryParse(value, out valueAsEnum))
            {
                setAction(valueAsEnum);
            }
            else
            {
                throw new ArgumentException(string.Format("Invalid {0} value [{1}] specified.", typeof(T).Name, value));
            }
        }
    }
}
