/*
 * Reads files into byte arrays and writes byte arrays to files, optionally passing the data
 * through ICompressor on the way. Reads load the whole file into memory, and writes replace any
 * existing file. A decompression failure is handled differently depending on the method.
 * DecompressFromFile, used by ReadAndDecompressBytesFromFile and DecompressAndWriteToFile, logs
 * the exception and returns null, while DecompressAndWriteBytesToFile lets it propagate. No method
 * catches file read errors.
 */
using System;
using System.IO;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;


namespace WelroLio.Core.Compression
{
    [InjectedSingleton]
    public class FileDataCompressor : IFileDataCompressor
    {
        private readonly ICompressor _compressor;
        private readonly ILogger _logger;

        public FileDataCompressor(ICompressor compressor, ILogger logger)
        {
            _compressor = compressor;
            _logger = logger;
        }

        public byte[] ReadAndDecompressBytesFromFile(string filePath, bool isFileCompressed)
        {
            if (!isFileCompressed)
            {
                return GetBytesFromFile(filePath);
            }
            return DecompressFromFile(filePath);
        }

        private byte[] DecompressFromFile(string filePath)
        {
            // The read happens outside the try, so only decompression errors are logged and turned
            // into null.
            var gzBuffer = GetBytesFromFile(filePath);

            try
            {
                var buffer = _compressor.Decompress(gzBuffer);
                return buffer;
            }
            catch (Exception ex)
            {
                _logger.ErrorFormat("Error decompressing file [{0}]:{1}{2}", filePath, System.Environment.NewLine, ex);
            }
            // null tells callers such as DecompressAndWriteToFile that decompression failed.
            return null;
        }

        private static byte[] GetBytesFromFile(string filePath)
        {
            byte[] bytes;
            using (var fs = File.OpenRead(filePath))
            {
                var fileLength = (int)fs.Length;
                bytes = new byte[fileLength];
                fs.Read(bytes, 0, fileLength);
            }
            return bytes;
        }

        public byte[] ReadAndCompressBytesFromFile(string filePath, bool shouldCompressFileData)
        {
            var bytes = GetBytesFromFile(filePath);
            if (!shouldCompressFileData)
            {
                return bytes;
            }

            return _compressor.Compress(bytes);
        }

        public void CompressAndWriteBytesToFile(byte[] bytes, string filePath, bool shouldCompressFile)
        {
            if (shouldCompressFile)
            {
                bytes = _compressor.Compress(bytes);
            }

            WriteBytesToDisk(bytes, filePath);
        }

        private static void WriteBytesToDisk(byte[] fileBytes, string filePath)
        {
            // File.Create creates the target or truncates an existing one.
            using (var fileStream = File.Create(filePath))
            {
                using (var bufferedStream = new BufferedStream(fileStream))
                {
                    bufferedStream.Write(fileBytes, 0, fileBytes.Length);
                }
            }
        }

        public void DecompressAndWriteBytesToFile(byte[] bytes, string filePath, bool shouldDecompressData)
        {
            if (shouldDecompressData)
            {
                // Unlike DecompressFromFile, a decompression failure here propagates, and nothing
                // is written.
                bytes = _compressor.Decompress(bytes);
            }
            WriteBytesToDisk(bytes, filePath);
        }

        public bool DecompressAndWriteToFile(string fromFilePath, string toFilePath)
        {
            var bytes = DecompressFromFile(fromFilePath);
            // A failed decompression leaves the target file untouched and reports false.
            if (bytes == null) 
                return false;

            WriteBytesToDisk(bytes, toFilePath);
            return true;

        }
    }
}
