/*
 * Declares local cache access: load every cached item, or load one from a metadata path. It also
 * writes web-service FileInfo to a file, checks whether a data file exists, and deletes an item's
 * cached files.
 */
using System.Collections.Generic;
using WelroLio.Capsure.SyncWebService;

namespace WelroLio.Capsure.Core.Sync
{
    public interface IFileLocalCacheModel
    {
        List<FileInfoItem> LoadLocalCachedFiles();
        FileInfoItem LoadFileInfoItemFromMetadataPath( string metadataFilePath );
        /// <summary>
        /// FileInfo resolves to the web-service type here, because System.IO is not imported in
        /// this file.
        /// </summary>
        void WriteFileInfoToFile( string filePath, FileInfo fileInfoToWrite );
        bool DoesDataFileExist( FileInfoItem fileInfo );
        void DeleteLocalCacheFiles( FileInfoItem fileInfo );
    }
}
