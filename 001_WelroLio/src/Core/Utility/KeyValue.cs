/*
 * Holds a string key and an object value in a form XmlSerializer can write; XmlInclude lets it
 * serialize a List<string> stored in Value.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace WelroLio.Core.Utility
{
    [Serializable]
    [XmlInclude(typeof (List<string>))]
    public class KeyValue
    {
        /// <summary>
        /// XmlSerializer needs this parameterless constructor.
        /// </summary>
        public KeyValue()
        {
        }

        public KeyValue(string key, object value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; set; }
        public object Value { get; set; }

        public override string ToString()
        {
            return string.Format("{0}: {1}", Key, Value);
        }
    }
}
