/*
 * Reads and writes plist files holding either a string array or a dictionary of string lists, the
 * same two shapes the palette load-order reader uses.
 */
using System.Collections.Generic;

namespace WelroLio.Core.ImportExport
{
    public interface IPlistFileReaderWriter
    {
        IList<string> ReadArrayValues(string filePath);
        IDictionary<string, IList<string>> ReadDictionaryValues(string filePath);
        void WriteValues(string filePath, IEnumerable<string> values);
        void WriteValues(string filePath, IDictionary<string, IList<string>> values);
    }
}
