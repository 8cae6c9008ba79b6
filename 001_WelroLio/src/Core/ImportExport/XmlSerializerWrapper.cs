/*
 * Serializes one type T to and from XML, either in a file reached through IFileUtility or in a
 * string. A single XmlSerializer is built in the constructor and shared by all four methods. Each
 * method logs a serializer failure with the type name, plus the path for files, and rethrows it
 * unchanged.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ImportExport
{
    public class XmlSerializerWrapper<T> : IXmlSerializerWrapper<T>
    {
        private readonly ILogger _logger;
        private readonly IFileUtility _fileUtility;
        private readonly XmlSerializer _xmlSerializer;

        public XmlSerializerWrapper(ILogger logger, IFileUtility fileUtility)
        {
            _logger = logger;
            _fileUtility = fileUtility;
            // Building the serializer here makes an unsupported T fail at construction instead of
            // on the first read or write.
            _xmlSerializer = new XmlSerializer(typeof (T));
        }

        public void WriteToFile(string filePath, T objectToWrite)
        {
            using (var fileStream = _fileUtility.OpenWriteFileStream(filePath))
            {
                try
                {
                    _xmlSerializer.Serialize(fileStream, objectToWrite);
                }
                catch (Exception ex)
                {
                    _logger.ErrorFormat("Got an error while writing object of type [{0}] to file [{1}]{2}{3}", typeof(T).Name, filePath, Environment.NewLine, ex);
                    // A bare throw keeps the original exception and stack trace for the caller
                    // after logging.
                    throw;
                }
            }
        }

        public T ReadFromFile(string filePath)
        {
            // A missing file is not an error: the caller gets default(T), which is null for a
            // reference type.
            if (!_fileUtility.FileExists(filePath))
            {
                return default(T);
            }

            using (var fileStream = _fileUtility.OpenReadStream(filePath))
            {
                try
                {
                    return (T)_xmlSerializer.Deserialize(fileStream);
                }
                catch (Exception ex)
                {
                    _logger.ErrorFormat("Got an error while reading object of type [{0}] from file [{1}]{2}{3}", typeof(T).Name, filePath, Environment.NewLine, ex);
                    throw;
                }
            }
        }

        public string WriteToString(T objectToWrite)
        {
            var stringBuilder = new StringBuilder();
            // Indent = false writes the XML without line breaks or indentation.
            var xmlWriter = XmlWriter.Create(stringBuilder, new XmlWriterSettings() { Indent = false });
            try
            {
                _xmlSerializer.Serialize(xmlWriter, objectToWrite);
                return stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                _logger.ErrorFormat("Got an error while writing object of type [{0}] to string:{1}{2}", typeof(T).Name, Environment.NewLine, ex);
                throw;
            }
        }

        public T ReadFromString(string value)
        {
            // A null value makes the StringReader constructor throw before the try, so that case
            // is not logged.
            var stringReader = new System.IO.StringReader(value);
            try
            {
                return (T)_xmlSerializer.Deserialize(stringReader);
            }
            catch (Exception ex)
            {
                _logger.ErrorFormat("Got an error while reading object of type [{0}] from string:{1}{2}", typeof(T).Name, Environment.NewLine, ex);
                throw;
            }
        }
    }
}
