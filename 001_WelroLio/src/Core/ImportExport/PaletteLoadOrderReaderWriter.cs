/*
 * Reads and writes a text file of palette names. Both readers build on ReadLines, which trims each
 * line and drops blank ones. Both writers turn entries back into lines and share Write, which
 * checks SupportsWrite before it creates the folder and replaces the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace WelroLio.Core.ImportExport
{
    /// <summary>
    /// Reads and writes a palette order file: one palette file name per line (a list), or groups of
    /// names each headed by a "[key]" line (a dictionary). FileExtensionToAppend is added to names
    /// read without it and taken off names written with it. A missing file reads as empty.
    /// </summary>
    public class PaletteLoadOrderReaderWriter : IPaletteLoadOrderReaderWriter
    {
        public PaletteLoadOrderReaderWriter(string loadOrderFilePath)
        {
            LoadOrderFilePath = loadOrderFilePath;
            // A new instance is writable; setting SupportsWrite to false makes Write throw.
            SupportsWrite = true;
            LoadOrderFormat = LoadOrderFormats.List;
        }

        public string Name { get; set; }
        public bool SupportsWrite { get; set; }
        public LoadOrderFormats LoadOrderFormat { get; set; }
        public string LoadOrderFilePath { get; private set; }
        public string FileExtensionToAppend { get; set; }

        private IEnumerable<string> ReadLines()
        {
            if (!File.Exists(LoadOrderFilePath))
            {
                return Enumerable.Empty<string>();
            }
            // Trimming makes "  [Main]  " a key line and strips spaces around names. A file that
            // exists but holds only blank lines also reads as empty.
            return File.ReadAllLines(LoadOrderFilePath).Select(x => x.Trim()).Where(x => x.Length > 0);
        }

        private static bool IsKeyLine(string line)
        {
            // Both brackets are needed, so "[Main" reads as a palette name.
            return line.StartsWith("[") && line.EndsWith("]");
        }

        private string ToEntry(string line)
        {
            // With ".pal" set, "Blue" becomes "Blue.pal", while "Blue.PAL" is kept as it is.
            if (string.IsNullOrEmpty(FileExtensionToAppend) || line.EndsWith(FileExtensionToAppend, StringComparison.OrdinalIgnoreCase))
            {
                return line;
            }
            return line + FileExtensionToAppend;
        }

        private string ToLine(string entry)
        {
            if (!string.IsNullOrEmpty(FileExtensionToAppend) && entry.EndsWith(FileExtensionToAppend, StringComparison.OrdinalIgnoreCase))
            {
                // The extension is stripped in any letter case, so "Blue.PAL" gives "Blue".
                return entry.Substring(0, entry.Length - FileExtensionToAppend.Length);
            }
            return entry;
        }

        public IList<string> ReadPaletteOrderFileAsList()
        {
            // Key lines are skipped, so a grouped file read as a list yields every name in file
            // order.
            return ReadLines().Where(x => !IsKeyLine(x)).Select(ToEntry).ToList();
        }

        public IDictionary<string, IList<string>> ReadPaletteOrderDictionaryFile()
        {
            var result = new Dictionary<string, IList<string>>();
            IList<string> current = null;
            foreach (var line in ReadLines())
            {
                // Names before the first key line have no group yet and are dropped.
                if (IsKeyLine(line))
                {
                    current = new List<string>();
                    // The brackets are stripped, so "[Main]" gives "Main". A repeated key starts a
                    // new list that replaces the earlier group.
                    result[line.Substring(1, line.Length - 2)] = current;
                }
                else if (current != null)
                {
                    current.Add(ToEntry(line));
                }
            }
            return result;
        }

        public void WritePaletteOrderFilePaths(IEnumerable<string> valuesToWrite)
        {
            Write(valuesToWrite.Select(ToLine));
        }

        public void WritePaletteOrderFilePaths(IDictionary<string, IList<string>> valuesToWrite)
        {
            // Each group becomes a "[key]" line followed by its names, in the dictionary's
            // enumeration order.
            Write(valuesToWrite.SelectMany(x => new[] { "[" + x.Key + "]" }.Concat(x.Value.Select(ToLine))));
        }

        private void Write(IEnumerable<string> lines)
        {
            if (!SupportsWrite)
            {
                // Thrown before any folder is created or any file is touched.
                throw new InvalidOperationException(string.Format("The palette order file [{0}] is read-only.", LoadOrderFilePath));
            }
            var folder = Path.GetDirectoryName(LoadOrderFilePath);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            // The whole file is replaced, and an empty sequence writes an empty file.
            File.WriteAllLines(LoadOrderFilePath, lines.ToArray());
        }
    }
}
