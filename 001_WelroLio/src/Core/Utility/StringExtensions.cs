/*
 * String conversion helpers that turn text into numbers, GUIDs and booleans using fixed fallback
 * cultures, plus small helpers for null, default and suffix handling. The numeric parsers try
 * en-US and then fr-FR, so both "1.5" and "1,5" read as 1.5. They report failure with
 * InvalidCastException rather than returning a default.
 */
using System;
using System.Globalization;
using System.Linq;


namespace WelroLio.Core.Utility
{
    public static class StringExtensions
    {
        /// <summary>
        /// Returns the text after the first occurrence of afterThis, e.g. "key=value".After("=")
        /// gives "value". If it is not found the result is an empty string, and an empty afterThis
        /// matches at 0 and returns the whole input.
        /// </summary>
        public static string After(this string input, string afterThis)
        {
            int start = input.IndexOf(afterThis);
            if (start < 0)
                return string.Empty;

            start += afterThis.Length;
            if (start >= 0)
                return input.Right(input.Length - start);
            return string.Empty;
        }
        
        /// <summary>
        /// Takes the last length characters; a length larger than the string throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static string Right(this string input, int length)
        {
            return input.Substring(input.Length - length);
        }

        /// <summary>
        /// Uses the current culture with integer style: surrounding whitespace and a sign are
        /// accepted, while group separators and decimals are not.
        /// </summary>
        public static bool IsInt(this string input)
        {
            int i;
            return Int32.TryParse(input, out i);
        }

        public static int ToInt(this string input)
        {
            int i;
            if (Int32.TryParse(input, out i))
            {
                return i;
            }
            throw new System.InvalidCastException(input + " is not a valid integer.");
        }

        public static bool IsNullOrEmpty(this string input)
        {
            return string.IsNullOrEmpty(input);
        }

        public static bool IsNullOrWhiteSpace(this string input)
        {
            return string.IsNullOrWhiteSpace(input);
        }

        /// <summary>
        /// Only null and empty fall back to defaultValue; whitespace-only text is returned as it
        /// is.
        /// </summary>
        public static string DefaultTo(this string input, string defaultValue)
        {
            if ( !input.IsNullOrEmpty() )
            {
                return input;
            }
            return defaultValue;
        }

        /// <summary>
        /// The styles allow only a sign and a decimal point, so exponents and group separators
        /// fail. Trimmed en-US is tried before fr-FR on the untrimmed text. Because of this order,
        /// "1,000" fails as en-US and is then read by fr-FR as 1.
        /// </summary>
        public static double ParseToDouble(this string input)
        {
            double result;
            if ( Double.TryParse(input.Trim(), NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.CreateSpecificCulture("en-US"), out result))
            {
                return result;
            }

            if ( Double.TryParse(input, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.CreateSpecificCulture("en-US"), out result))
            {
                return result;
            }

            if ( Double.TryParse(input, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.CreateSpecificCulture("fr-FR"), out result))
            {
                return result;
            }


            throw new System.InvalidCastException(input + " is not a valid double.");
        }

        /// <summary>
        /// Parses each piece with double.Parse in the current culture; an empty piece, as in "1,,2"
        /// split on ',', throws FormatException.
        /// </summary>
        public static double[] SplitToDouble(this string input, char separator)
        {
            return input.Split(separator).Select(double.Parse).ToArray();
        }

        /// <summary>
        /// This is en-US only and untrimmed, so leading or trailing spaces make it throw.
        /// </summary>
        public static double ToDoubleEnglish(this string input)
        {
            double result;
            if (Double.TryParse(input, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.CreateSpecificCulture("en-US"), out result))
            {
                return result;
            }
            throw new System.InvalidCastException(input + " is not a valid double");
        }

        /// <summary>
        /// The current culture without thousands separators is tried first, so "1,5" under en-US
        /// falls through to the fr-FR attempt.
        /// </summary>
        public static float ToFloat(this string input)
        {
            float result;
            if (Single.TryParse(input, NumberStyles.Float, CultureInfo.CurrentCulture, out result))
            {
                return result;
            }

            if (float.TryParse(input, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.CreateSpecificCulture("en-US"), out result))
            {
                return result;
            }
            
            if (float.TryParse(input, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.CreateSpecificCulture("fr-FR"), out result))
            {
                return result;
            }


            throw new System.InvalidCastException(input + " is not a valid float");
        }


        /// <summary>
        /// Trims first, then accepts only an en-US sign and decimal point, e.g. " -2.5 " gives
        /// -2.5.
        /// </summary>
        public static float ToFloatEnglish(this string input)
        {
            float result;
            if ( Single.TryParse(input.Trim(), NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.CreateSpecificCulture("en-US"), out result))
            {
                return result;
            }

            throw new System.InvalidCastException(input + " is not a valid float");
        }

        /// <summary>
        /// The Guid constructor throws FormatException for text that is not a GUID.
        /// </summary>
        public static Guid ToGuid(this string input)
        {
            return new Guid(input);
        }

        /// <summary>
        /// Adds the suffix only when it is missing: "dir" with "/" gives "dir/", while "dir/" is
        /// returned unchanged.
        /// </summary>
        public static string AppendIfDoesEndWithString(this string input, string endOfString)
        {
            if (input.EndsWith(endOfString))
            {
                return input;
            }
            return input + endOfString;
        }

        public static string EmptyStringIfNull(this string input)
        {
            if ( input == null )
            {
                return "";
            }
            return input;
        }

        /// <summary>
        /// Upper-cases the array in place and returns the same array; a null element throws
        /// NullReferenceException.
        /// </summary>
        public static string[] ToUpperInvariantWithNullCheck(this string[] input)
        {
            if (input != null)
            {
                for (int i = 0; i < input.Length; i++)
                {
                    string s = input[i];
                    input[i] = s.ToUpperInvariant();
                }
                return input;
            }
            return null;
        }

        public static string ToUpperInvariantWithNullCheck(this string input)
        {
            if ( input != null )
            {
                return input.ToUpperInvariant();
            }

            return null;
        }

        /// <summary>
        /// A value is formatted in the default hyphenated GUID form, and null stays null instead of
        /// becoming an empty string.
        /// </summary>
        public static string ToOptionalString(this Guid? guid)
        {
            if ( guid == null )
            {
                return null;
            }

            return guid.ToString();
        }
    }

    public static class BooleanConversion
    {
        /// <summary>
        /// Only the exact strings "0" and "1" are handled as numbers. Everything else goes to
        /// bool.Parse, which accepts "true" and "false" in any case and throws for other text such
        /// as "yes".
        /// </summary>
        public static bool ParseSupportingInt(this string stringToParse)
        {
            if (string.Equals(stringToParse, "0"))
            {
                return false;
            }

            if (string.Equals(stringToParse, "1"))
            {
                return true;
            }

            return bool.Parse(stringToParse);
        }
    }
}
