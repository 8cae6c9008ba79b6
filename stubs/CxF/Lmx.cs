// Stand-in for the generated CxF2/CxF3 data-binding library the CxF converters are written against
// (generated-code style: set_/isset_/get_/append_/assign_ members, elmx_error codes, choices).
// Only the types and members the converters call are here. Every object is a thin view over an
// XElement (System.Xml.Linq), so documents are read and written as real CxF XML.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace com.colorexchangeformat.lmx
{
    /// <summary>Result of a load; each model maps it onto its own elmx_error values.</summary>
    public enum LoadResult { Ok, FileError, NotWellFormed, UnexpectedElement, BadValue }

    public abstract class LmxNode
    {
        internal XElement E;

        protected LmxNode(XName name)
        {
            E = new XElement(name);
        }

        protected abstract XNamespace Ns { get; }

        /// <summary>Element or attribute names that must be present for is_occurs_ok.</summary>
        protected virtual string[] Required { get { return new string[0]; } }

        public bool is_occurs_ok()
        {
            return Required.All(Has);
        }

        internal static T Wrap<T>(XElement element) where T : LmxNode, new()
        {
            var node = new T();
            if (element != null)
            {
                node.E = element;
            }
            return node;
        }

        internal static string Format(object value)
        {
            if (value == null) return null;
            if (value is double) return XmlConvert.ToString((double)value);
            if (value is float) return XmlConvert.ToString((float)value);
            if (value is bool) return XmlConvert.ToString((bool)value);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        internal static double ToDouble(string value)
        {
            return string.IsNullOrEmpty(value) ? 0 : XmlConvert.ToDouble(value.Trim());
        }

        // ---- scalars held in attributes or child elements ----
        protected bool Has(string name)
        {
            return E.Attribute(name) != null || E.Element(Ns + name) != null;
        }

        protected string Attr(string name)
        {
            var attribute = E.Attribute(name);
            return attribute == null ? null : attribute.Value;
        }

        protected void SetAttr(string name, object value)
        {
            E.SetAttributeValue(name, Format(value));
        }

        protected string Text(string name)
        {
            var child = E.Element(Ns + name);
            return child == null ? null : child.Value;
        }

        protected void SetText(string name, object value)
        {
            var child = E.Element(Ns + name);
            if (child == null)
            {
                E.Add(new XElement(Ns + name, Format(value)));
            }
            else
            {
                child.Value = Format(value);
            }
        }

        // ---- repeated child elements ----
        protected List<XElement> Kids(string name)
        {
            return E.Elements(Ns + name).ToList();
        }

        protected uint Count(string name)
        {
            return (uint)E.Elements(Ns + name).Count();
        }

        protected T Item<T>(string name, uint index) where T : LmxNode, new()
        {
            return Wrap<T>(Kids(name)[(int)index]);
        }

        protected T Last<T>(string name) where T : LmxNode, new()
        {
            return Wrap<T>(Kids(name).Last());
        }

        protected void AppendNew(string name)
        {
            E.Add(new XElement(Ns + name));
        }

        protected void AppendText(string name, object value)
        {
            E.Add(new XElement(Ns + name, Format(value)));
        }

        protected string TextAt(string name, uint index)
        {
            return Kids(name)[(int)index].Value;
        }

        protected void Delete(string name, uint index)
        {
            Kids(name)[(int)index].Remove();
        }

        // ---- single child elements ----
        /// <summary>A missing child reads as an empty, detached one, as a generated member would.</summary>
        protected T Child<T>(string name) where T : LmxNode, new()
        {
            var child = E.Element(Ns + name);
            return child == null ? new T() : Wrap<T>(child);
        }

        protected void Assign(string name, LmxNode node)
        {
            E.Elements(Ns + name).Remove();
            E.Add(new XElement(node.E) { Name = Ns + name });
        }

        /// <summary>Replaces the i-th child named <paramref name="name"/>, or adds it at the end.</summary>
        protected void AssignAt(string name, uint index, LmxNode node)
        {
            var copy = new XElement(node.E) { Name = Ns + name };
            var kids = Kids(name);
            if (index < kids.Count)
            {
                kids[(int)index].ReplaceWith(copy);
            }
            else
            {
                E.Add(copy);
            }
        }

        // ---- choices whose alternatives are children of this element ----
        protected void Choose(string[] alternatives, string name, LmxNode node)
        {
            foreach (var alternative in alternatives)
            {
                E.Elements(Ns + alternative).Remove();
            }
            E.Add(new XElement(node.E) { Name = Ns + name });
        }

        protected void ChooseText(string[] alternatives, string name, object value)
        {
            foreach (var alternative in alternatives)
            {
                E.Elements(Ns + alternative).Remove();
            }
            E.Add(new XElement(Ns + name, Format(value)));
        }

        /// <summary>Copies the chosen alternative held by a stand-alone choice object into this element.</summary>
        protected void AssignChoice(string[] alternatives, LmxNode choice)
        {
            foreach (var alternative in alternatives)
            {
                E.Elements(Ns + alternative).Remove();
            }
            foreach (var alternative in choice.E.Elements().Where(x => alternatives.Contains(x.Name.LocalName)))
            {
                E.Add(new XElement(alternative));
            }
        }

        protected string Chosen(string[] alternatives)
        {
            return E.Elements().Select(x => x.Name.LocalName).FirstOrDefault(alternatives.Contains);
        }

        // ---- whole element replaced by a chosen alternative (substitution groups) ----
        protected void Become(LmxNode node)
        {
            var copy = new XElement(node.E);
            if (E.Parent != null)
            {
                E.ReplaceWith(copy);
            }
            E = copy;
        }

        // ---- nil ----
        private static readonly XName Nil = XNamespace.Get("http://www.w3.org/2001/XMLSchema-instance") + "nil";

        protected void SetNil()
        {
            E.SetAttributeValue(Nil, "true");
        }

        protected bool IsNil()
        {
            return (string)E.Attribute(Nil) == "true";
        }
    }

    /// <summary>The document root: loading and saving.</summary>
    public abstract class LmxDocument : LmxNode, IDisposable
    {
        protected LmxDocument(XName name) : base(name)
        {
        }

        private static XmlReaderSettings ReaderSettings
        {
            get { return new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }; }
        }

        protected LoadResult LoadFrom(Func<XmlReader> createReader)
        {
            XDocument document;
            try
            {
                using (var reader = createReader())
                {
                    document = XDocument.Load(reader);
                }
            }
            catch (IOException)
            {
                return LoadResult.FileError;
            }
            catch (UnauthorizedAccessException)
            {
                return LoadResult.FileError;
            }
            catch (XmlException)
            {
                return LoadResult.NotWellFormed;
            }
            if (document.Root == null || document.Root.Name != E.Name)
            {
                return LoadResult.UnexpectedElement;
            }
            E = document.Root;
            return LoadResult.Ok;
        }

        protected LoadResult LoadFileCore(string path)
        {
            return LoadFrom(() => XmlReader.Create(path, ReaderSettings));
        }

        protected LoadResult LoadStringCore(string xml)
        {
            if (xml == null)
            {
                return LoadResult.NotWellFormed;
            }
            return LoadFrom(() => XmlReader.Create(new StringReader(xml), ReaderSettings));
        }

        protected bool SaveFileCore(string path)
        {
            try
            {
                new XDocument(new XDeclaration("1.0", "UTF-8", null), E).Save(path);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        protected string SaveStringCore()
        {
            return new XDocument(E).ToString();
        }

        public void Dispose()
        {
        }
    }

    /// <summary>An xs:dateTime value, written and read as ISO 8601 text.</summary>
    public class c_datetime_base
    {
        public int year;
        public uint month = 1;
        public uint day = 1;
        public uint hours;
        public uint mins;
        public float secs;
        public bool is_utc;
        private int _offsetHours;
        private uint _offsetMinutes;
        private bool _hasOffset;

        public void set_offset(int offsetHours, uint offsetMinutes)
        {
            _offsetHours = offsetHours;
            _offsetMinutes = offsetMinutes;
            _hasOffset = true;
            is_utc = false;
        }

        public string as_string
        {
            get
            {
                var text = string.Format(CultureInfo.InvariantCulture, "{0:0000}-{1:00}-{2:00}T{3:00}:{4:00}:{5:00}",
                    year, month, day, hours, mins, (int)secs);
                if (is_utc)
                {
                    return text + "Z";
                }
                if (_hasOffset)
                {
                    return text + string.Format(CultureInfo.InvariantCulture, "{0}{1:00}:{2:00}",
                        _offsetHours < 0 ? "-" : "+", Math.Abs(_offsetHours), _offsetMinutes);
                }
                return text;
            }
        }

        internal void Parse(string text)
        {
            DateTimeOffset value;
            if (!DateTimeOffset.TryParse(text.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out value))
            {
                var local = DateTime.Parse(text.Trim(), CultureInfo.InvariantCulture);
                value = new DateTimeOffset(local.Ticks, TimeSpan.Zero);
            }
            year = value.Year;
            month = (uint)value.Month;
            day = (uint)value.Day;
            hours = (uint)value.Hour;
            mins = (uint)value.Minute;
            secs = value.Second;
            if (value.Offset == TimeSpan.Zero)
            {
                is_utc = true;
            }
            else
            {
                set_offset(value.Offset.Hours, (uint)Math.Abs(value.Offset.Minutes));
            }
        }

        public override string ToString()
        {
            return as_string;
        }

        internal static T FromText<T>(string text) where T : c_datetime_base, new()
        {
            var date = new T();
            if (!string.IsNullOrEmpty(text))
            {
                date.Parse(text);
            }
            return date;
        }
    }

    public static class EnumText
    {
        /// <summary>Enum members are named prefix + XML value; an unknown value reads as -1.</summary>
        public static TEnum Parse<TEnum>(string prefix, string text) where TEnum : struct
        {
            TEnum value;
            if (text != null && Enum.TryParse(prefix + text.Trim().Replace(' ', '_'), out value))
            {
                return value;
            }
            return (TEnum)Enum.ToObject(typeof(TEnum), -1);
        }

        public static string Format<TEnum>(string prefix, TEnum value)
        {
            var name = value.ToString();
            return name.StartsWith(prefix) ? name.Substring(prefix.Length) : name;
        }
    }
}
