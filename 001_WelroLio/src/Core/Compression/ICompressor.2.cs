namespace WelroLio.Core.Compression
{
    /// <summary>
    /// Interface for classes that implement exposing standard compress/decompress methods.
    /// </summary>
    public interface ICompressor
    {
        /// <summary>
        /// Compress supplied binary data buffer.
        /// </summary>
        /// <param name="buffer">Bytes of data to compress.</param>
        /// <returns>Byte array containing compressed contents of <paramref name="buffer"/>.</returns>
        byte[] Compress(byte[] buffer);

        /// <summary>
        /// Decompress binary data constructed from gzip such as produced by <see cref="Compress(byte[])"/> method.
        /// </summary>
        /// <param name="gzBuffer">Gzip-compressed data.</param>
        /// <returns>Decompressed byte array.</returns>
        byte[] Decompress(byte[] gzBuffer);
    }
}
