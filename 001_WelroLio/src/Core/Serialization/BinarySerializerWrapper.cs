/*
 * Saves a single object of type T to a file and loads it back using one BinaryFormatter per
 * wrapper instance, which is set up in the constructor. Both methods follow the same path: open a
 * stream, run the formatter, and on failure log the type and path before rethrowing.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using log4net;

namespace WelroLio.Core.Serialization
{
    public class BinarySerializerWrapper<T> : IBinarySerializerWrapper<T>
    {
        // Application-level Logger
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Read once when the type is first used, so a later change to the error level has no
        /// effect here.
        /// </summary>
        private static readonly bool IsLogErrorEnabled = Log.IsErrorEnabled;
        
        private readonly BinaryFormatter _binaryFormatter;

        public BinarySerializerWrapper()
        {
            // Simple style writes assembly names without version details, and the binder decides
            // which types are used on read.
            _binaryFormatter = new BinaryFormatter
                                {
                                    AssemblyFormat = FormatterAssemblyStyle.Simple,
                                    Binder = new ImportExport.AllowAllAssemblyVersionsDeserializationBinder()
                                };
        }

        public void WriteToFile(string filePath, T objectToWrite)
        {
            // Create replaces any existing file at filePath, and an open failure happens before
            // the try, so it is not logged here.
            using (var stream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
            {
                try
                {
                    _binaryFormatter.Serialize(stream, objectToWrite);
                }
                catch (Exception e)
                {
                    if (IsLogErrorEnabled)
                    {
                        Log.ErrorFormat("Got an error while writing object of type [{0}] to file [{1}]{2}{3}", typeof(T).Name, filePath, Environment.NewLine, e);
                    }
                    throw;
                }
            }
        }

        public T ReadFromFile(string filePath)
        {
            using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                try
                {
                    // A stored object of another type makes this cast throw, which is logged and
                    // rethrown like any formatter error.
                    var readObject = (T)_binaryFormatter.Deserialize(stream);
                    return readObject;
                }
                catch (Exception e)
                {
                    if (IsLogErrorEnabled)
                    {
                        Log.ErrorFormat("Got an error while reading object of type [{0}] from file [{1}]{2}{3}", typeof(T).Name, filePath, Environment.NewLine, e);
                    }
                    throw;
                }
            }
        }
    }
}
