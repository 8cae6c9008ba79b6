/*
 * Reads and writes objects of type T as XML files through one XmlSerializer that is built once per
 * wrapper instance. Each method opens a file stream and runs the serializer inside a try block. On
 * any failure it logs the type name, the file path and the exception when error logging is on,
 * then rethrows the original exception so the caller still sees it.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using log4net;

namespace WelroLio.Core.Serialization
{
    public class XmlSerializerWrapper<T> : IXmlSerializerWrapper<T>
    {
        private readonly XmlSerializer _xmlSerializer;

        public XmlSerializerWrapper()
        {
            // Building the serializer for typeof(T) happens once here, so construction fails early
            // if T cannot be XML-serialized, and both methods reuse it.
            _xmlSerializer = new XmlSerializer(typeof(T));
        }

        public void WriteToFile(string filePath, T objectToWrite)
        {
            // FileMode.Create replaces any existing file at filePath, and the using block closes
            // the stream even when serializing throws.
            using (var fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
            {
                try
                {
                    _xmlSerializer.Serialize(fileStream, objectToWrite);
                }
                catch (Exception ex)
                {
                    if (IsLogErrorEnabled)
                    {
                        Log.ErrorFormat("Got an error while writing object of type [{0}] to file [{1}]{2}{3}", typeof(T).Name, filePath, Environment.NewLine, ex);
                    }

                    // A bare throw keeps the original stack trace for the caller.
                    throw;
                }
            }
        }

        public T ReadFromFile(string filePath)
        {
            using (var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                try
                {
                    // With DTD processing prohibited and no resolver, a document that contains a
                    // DTD fails to load and no external entities are fetched.
                    var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                    using (XmlReader xmlReader = XmlReader.Create(fileStream, readerSettings))
                    {
                        return (T)_xmlSerializer.Deserialize(xmlReader);
                    }
                }
                catch (Exception ex)
                {
                    if (IsLogErrorEnabled)
                    {
                        Log.ErrorFormat("Got an error while reading object of type [{0}] from file [{1}]{2}{3}", typeof(T).Name, filePath, Environment.NewLine, ex);
                    }

                    throw;
                }
            }
        }

        /// <summary>
        /// Log must stay above IsLogErrorEnabled because static initializers run in text order;
        /// both are per closed generic type, and the enabled flag is read only once.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly bool IsLogErrorEnabled = Log.IsErrorEnabled;
    }
}
