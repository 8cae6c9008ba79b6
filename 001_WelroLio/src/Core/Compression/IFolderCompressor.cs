/*
 * Packs a folder tree into a single file and unpacks it again. Each direction has a blocking call
 * and a Begin call that takes an end callback. The folder archive processor and the list of
 * already-compressed file extensions are passed when packing.
 */
using System;

namespace WelroLio.Core.Compression
{
    public interface IFolderCompressor
    {
        void BeginCompress(string sourcePath, string targetFilePath, IFolderArchiveProcessor folderArchiveProcessor, 
            Action endAction, params string[] compressedFileExtensions);

        /// <summary>
        /// Compress the file deeply enumerated from source path into target file.
        /// </summary>
        void Compress(string sourcePath, string targetFilePath, IFolderArchiveProcessor folderArchiveProcessor,
            params string[] compressedFileExtensions);

        /// <summary>
        /// Unlike the compress callback, this end callback receives a bool.
        /// </summary>
        void BeginDecompress(string sourceFilePath, string targetPath, Action<bool> endAction);

        void Decompress(string sourceFilePath, string targetPath);
    }
}
