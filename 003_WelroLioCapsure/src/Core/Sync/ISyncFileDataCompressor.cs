/*
 * Declares reading a cached file's data as bytes or text, and uncompressing it to a temporary data
 * file that has a matching delete. It also writes bytes, with compression optional.
 */
namespace WelroLio.Capsure.Core.Sync
{
    public interface ISyncFileDataCompressor
    {
        byte[] ReadBytesFromFile( FileInfoItem fileInfo );
        string ReadStringFromFile( FileInfoItem fileInfo );
        bool UncompressToTempDataFile( FileInfoItem fileInfo );
        void DeleteTempDataFile( FileInfoItem fileInfo );
        void WriteBytesToFile( byte[] bytes, string filePath, bool shouldCompressFile );
    }
}
