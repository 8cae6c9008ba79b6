/*
 * Contract for reading files into byte arrays and writing byte arrays to files, with each step
 * optionally compressing or decompressing the data; DecompressAndWriteToFile reports success as a
 * bool.
 */
using WelroLio.Core.Config;


namespace WelroLio.Core.Compression
{
    [InjectedSingleton()]
    public interface IFileDataCompressor
    {
        byte[] ReadAndDecompressBytesFromFile(string filePath, bool isFileCompressed);
        byte[] ReadAndCompressBytesFromFile(string filePath, bool shouldCompressFileData);
        void CompressAndWriteBytesToFile(byte[] bytes, string filePath, bool shouldCompressFile);
        void DecompressAndWriteBytesToFile(byte[] bytes, string filePath, bool shouldDecompressData);
        bool DecompressAndWriteToFile(string fromFilePath, string toFilePath);
    }
}
