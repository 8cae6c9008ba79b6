namespace WelroLio.Core.Compression
{
    /// <summary>
    /// Reads and writes files, with optional compression on each side.
    /// </summary>
    public interface IFileDataCompressor
    {
        /// <summary>
        /// Reads a file, decompressing it only when it is flagged as compressed.
        /// </summary>
        byte[] ReadAndDecompressBytesFromFile(string filePath, bool isFileCompressed);

        /// <summary>
        /// Read bytes from file, compressing them only if supplied <paramref name="shouldCompressFileData"/> is true.
        /// </summary>
        byte[] ReadAndCompressBytesFromFile(string filePath, bool shouldCompressFileData);

        /// <summary>
        /// Write bytes to file, compressing them only if supplied <paramref name="shouldCompressFile"/> is true.
        /// </summary>
        void CompressAndWriteBytesToFile(byte[] bytes, string filePath, bool shouldCompressFile);

        /// <summary>
        /// Write bytes to file, decompressing them only if supplied <paramref name="shouldDecompressData"/> is true.
        /// </summary>
        void DecompressAndWriteBytesToFile(byte[] bytes, string filePath, bool shouldDecompressData);

        /// <summary>
        /// Decompress binary file data from one file to another.
        /// </summary>
        bool DecompressAndWriteToFile(string fromFilePath, string toFilePath);
    }
}
