/*
 * Serializable record of one archived file: its name, its bytes, and whether those bytes were
 * stored as read instead of compressed.
 */
using System;

namespace WelroLio.Core.Compression
{
    [Serializable]
    public class FileRecord
    {
        public FileRecord(string name)
        {
            Name = name;
        }
        public string Name { get; private set; }
        public byte[] FileData { get; set; }
        public bool IsCompressedOnDisk { get; set; }
        public override string ToString()
        {
            return Name;
        }
    }
}
