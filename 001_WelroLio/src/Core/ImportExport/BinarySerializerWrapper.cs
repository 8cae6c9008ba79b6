/*
 * Writes a single object of type T to a file and reads it back with BinaryFormatter, through
 * streams from IFileUtility that are disposed after each call. The formatter records assemblies by
 * simple name and resolves types with AllowAllAssemblyVersionsDeserializationBinder. Any
 * serialization failure is logged with the type name and file path, then rethrown unchanged.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ImportExport
{
    /// <summary>
    /// Wraps Binary serialization (using the BinaryFormatter) - 
    /// its main advantages are that it provides better version tolerance by using 
    /// AllowAllAssemblyVersionsDeserializationBinder (allows a serialized object to be deserialized
    /// if it's been changed to a new assembly version). 
    /// </summary>
    public class BinarySerializerWrapper<T> : IBinarySerializerWrapper<T>
    {
        private readonly ILogger _logger;
        private readonly IFileUtility _fileUtility;

        private readonly BinaryFormatter _binaryFormatter;

        public BinarySerializerWrapper(ILogger logger, IFileUtility fileUtility)
        {
            _logger = logger;
            _fileUtility = fileUtility;

            // One formatter is created per wrapper and shared by every read and write on that
            // instance.
            _binaryFormatter = new BinaryFormatter
                                   {
                                       AssemblyFormat = FormatterAssemblyStyle.Simple,
                                       Binder = new AllowAllAssemblyVersionsDeserializationBinder(),
                                   };
        }

        #region ISerializerWrapper<T> Members

        public void WriteToFile(string filePath, T objectToWrite)
        {
            using (Stream writeStream = _fileUtility.OpenWriteFileStream(filePath))
            {
                try
                {
                    _binaryFormatter.Serialize(writeStream, objectToWrite);
                }
                catch (Exception ex)
                {
                    _logger.ErrorFormat("Got an error while writing object of type [{0}] to file [{1}]{2}{3}",
                                        typeof (T).Name, filePath, Environment.NewLine, ex);
                    // Bare throw keeps the original stack trace after logging.
                    throw;
                }
            }
        }

        public T ReadFromFile(string filePath)
        {
            using (Stream readStream = _fileUtility.OpenReadStream(filePath, false, 0))
            {
                try
                {
                    // A stored object that is not a T fails this cast, and the failure is logged
                    // and rethrown like any other read error.
                    return (T) _binaryFormatter.Deserialize(readStream);
                }
                catch (Exception ex)
                {
                    _logger.ErrorFormat("Got an error while reading object of type [{0}] from file [{1}]{2}{3}",
                                        typeof (T).Name, filePath, Environment.NewLine, ex);
                    throw;
                }
            }
        }

        #endregion
    }
}
