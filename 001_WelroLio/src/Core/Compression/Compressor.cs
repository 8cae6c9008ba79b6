/*
 * Compresses and decompresses byte arrays in memory with GZip. Compress writes the input through a
 * GZipStream into a MemoryStream. Decompress copies the whole decompressed stream into a new
 * array, so the full output is held in memory.
 */
using System.IO;
using System.IO.Compression;
using WelroLio.Core.Config;


namespace WelroLio.Core.Compression
{
    [InjectedSingleton]
    public class Compressor : ICompressor
    {
        private const bool LeaveOpen = true;

        public byte[] Compress(byte[] buffer)
        {
            using (var outStream = new MemoryStream())
            {
                // The GZip stream must be disposed before ToArray so its remaining data and footer
                // reach outStream; LeaveOpen keeps outStream open after that.
                using (var gZipStream = new GZipStream(outStream, CompressionMode.Compress, LeaveOpen))
                {
                    gZipStream.Write(buffer, 0, buffer.Length);
                }
                return outStream.ToArray();
            }
        }

        public byte[] Decompress(byte[] gzBuffer)
        {
            using (var inStream = new MemoryStream(gzBuffer))
            {
                using (var bigStream = new GZipStream(inStream, CompressionMode.Decompress))
                {
                    using (var bigStreamOut = new MemoryStream())
                    {
                        // Input that is not valid GZip data makes this throw.
                        bigStream.CopyTo(bigStreamOut);
                        return bigStreamOut.ToArray();
                    }
                }
            }
        }
    }
}
