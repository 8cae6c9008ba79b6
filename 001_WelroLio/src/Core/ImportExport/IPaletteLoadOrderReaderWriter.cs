/*
 * Reads and writes a palette load-order file in one of two shapes, a flat list or a dictionary of
 * lists, with LoadOrderFormat recording which shape is used.
 */
using System.Collections.Generic;

namespace WelroLio.Core.ImportExport
{
    public interface IPaletteLoadOrderReaderWriter
    {
        string Name { get; set; }
        bool SupportsWrite { get; set; }
        LoadOrderFormats LoadOrderFormat { get; set; }
        string LoadOrderFilePath { get; }
        string FileExtensionToAppend { get; set; }

        IList<string> ReadPaletteOrderFileAsList();
        IDictionary<string, IList<string>> ReadPaletteOrderDictionaryFile();
        void WritePaletteOrderFilePaths(IEnumerable<string> valuesToWrite);
        void WritePaletteOrderFilePaths(IDictionary<string, IList<string>> valuesToWrite);
    }

    /// <summary>
    /// NotSet is zero, so an unassigned format reads as NotSet.
    /// </summary>
    public enum LoadOrderFormats
    {
        NotSet = 0,
        List,
        Dictionary
    }
}
