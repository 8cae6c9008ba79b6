/*
 * Extension methods that read typed values from LINQ to XML elements and attributes. When the
 * element is missing or empty they mostly return a default: 0, DateTime.MinValue, Guid.Empty, an
 * empty string or false. The Child methods look up the first child with the given name and hand it
 * to the matching Value method, which handles the null for a missing child. Number text goes
 * through the StringExtensions parsers, so text that is present but malformed throws rather than
 * defaulting. The Add methods write values back.
 */
using System;
using System.Xml.Linq;
using WelroLio.Core.ImportExport;

namespace WelroLio.Core.Utility
{
    public static class XElementUtils
    {
        /// <summary>
        /// Uses int.Parse with the current culture, so present text such as "abc" or "1.5" throws
        /// FormatException.
        /// </summary>
        public static int IntValue(this XElement input)
        {
            if (input != null && !string.IsNullOrEmpty(input.Value))
            {
                return int.Parse(input.Value);
            }

            return 0;
        }

        /// <summary>
        /// Goes through ParseToDouble, so both "2.5" and "2,5" give 2.5.
        /// </summary>
        public static double DoubleValue(this XElement input)
        {
            if (input == null)
            {
                return 0.0;
            }

            var doubleStringValue = input.Value;
            if (!doubleStringValue.IsNullOrEmpty())
            {
                return doubleStringValue.ParseToDouble();
            }
            return 0.0;
        }

        /// <summary>
        /// A failed parse is not reported: TryParse leaves the result at DateTime.MinValue, the
        /// same value returned for a missing element. Parsing uses the current culture.
        /// </summary>
        public static DateTime DateValue(this XElement input)
        {
            if (input == null)
            {
                return DateTime.MinValue;
            }

            DateTime result;
            DateTime.TryParse(input.Value, out result);
            return result;
        }

        /// <summary>
        /// A missing parent and a missing child both give DateTime.MinValue.
        /// </summary>
        public static DateTime ChildDate(this XElement input, XName name)
        {
            if (input == null)
            {
                return DateTime.MinValue;
            }
            return input.Element(name).DateValue();
        }

        /// <summary>
        /// Text that is present but malformed throws FormatException from the Guid constructor.
        /// </summary>
        public static Guid GuidValue(this XElement input)
        {
            if (input == null)
            {
                return Guid.Empty;
            }

            var guidStringValue = input.Value;
            if (!guidStringValue.IsNullOrEmpty())
            {
                return guidStringValue.ToGuid();
            }
            return Guid.Empty;
        }

        public static double DoubleValueEnglish(this XElement input)
        {
            if (input == null)
            {
                return 0.0;
            }

            var doubleStringValue = input.Value;
            if (!doubleStringValue.IsNullOrEmpty())
            {
                return doubleStringValue.ToDoubleEnglish();
            }
            return 0.0;
        }

        /// <summary>
        /// Tries the current culture first, then en-US and fr-FR, as ToFloat does.
        /// </summary>
        public static float FloatValue(this XElement input)
        {
            if (input == null)
            {
                return 0f;
            }

            var floatStringValue = input.Value;
            if (!floatStringValue.IsNullOrEmpty())
            {
                return floatStringValue.ToFloat();
            }
            return 0f;
        }

        public static float FloatValueEnglish(this XElement input)
        {
            if (input == null)
            {
                return 0f;
            }

            var floatStringValue = input.Value;
            if (!floatStringValue.IsNullOrEmpty())
            {
                return floatStringValue.ToFloatEnglish();
            }
            return 0f;
        }

        /// <summary>
        /// There is no null check and no "0"/"1" support: a null element throws
        /// NullReferenceException, and text other than true or false throws FormatException.
        /// </summary>
        public static bool BoolValue(this XElement input)
        {
            return bool.Parse(input.Value);
        }

        /// <summary>
        /// The parent itself must not be null, since Element is called on it, as in every Child
        /// method here except ChildDate. Only a missing child falls back to the default.
        /// </summary>
        public static Guid ChildGuid(this XElement input, XName childName)
        {
            var value = input.Element(childName);
            return value.GuidValue();
        }

        public static double ChildDouble(this XElement input, XName childName)
        {
            var value = input.Element(childName);
            return value.DoubleValue();
        }
 
        public static double ChildDoubleEnglish(this XElement input, XName childName)
        {
            var value = input.Element(childName);
            return value.DoubleValueEnglish();
        }

        public static int ChildInt(this XElement input, XName childName)
        {
            var value = input.Element(childName);
            return value.IntValue();
        }

        public static float ChildFloat(this XElement input, XName childName)
        {
            var value = input.Element(childName);
            return value.FloatValue();
        }

        public static float ChildFloatEnglish(this XElement input, XName childName)
        {
            var value = input.Element(childName);
            return value.FloatValueEnglish();
        }

        /// <summary>
        /// A missing child gives an empty string, not null.
        /// </summary>
        public static string ChildString(this XElement input, XName childName)
        {
            var value = input.Element(childName);
            return value != null ? value.Value : string.Empty;
        }

        /// <summary>
        /// A missing child gives false; a present child must hold true or false text, or BoolValue
        /// throws.
        /// </summary>
        public static bool ChildBool(this XElement input, XName childName)
        {
            var value = input.Element(childName);
            return ( value != null && value.BoolValue() );
        }

        public static bool HasAttribute(this XElement input, XName attributeName)
        {
            return !(input.Attribute(attributeName) == null);
        }

        /// <summary>
        /// A missing attribute gives an empty string, which HasAttribute is needed to tell apart
        /// from an empty value.
        /// </summary>
        public static string GetAttributeValue(this XElement input, XName attributeName)
        {
            if (input.Attribute(attributeName) != null)
            {
                return input.Attribute(attributeName).Value;
            }
            return "";
        }

        /// <summary>
        /// XElement.Add throws InvalidOperationException if the element already has an attribute
        /// with this name, and a null value throws ArgumentNullException.
        /// </summary>
        public static void AddAttribute(this XElement input, XName attributeName, object attributeValue)
        {
            var attribute = new XAttribute(attributeName, attributeValue);
            input.Add(attribute);
        }

        /// <summary>
        /// Always appends a new child, even when one with the same name already exists; the value
        /// becomes the element's content.
        /// </summary>
        public static void AddChildValue(this XElement input, XName elementName, object elementValue)
        {
            var newElement = new XElement(elementName, elementValue);
            input.Add(newElement);
        }
    }
}
