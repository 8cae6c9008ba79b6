/*
 * Contract for packing a folder tree into a FolderRecord and writing such a record back under a
 * target path.
 */
using WelroLio.Core.Config;


namespace WelroLio.Core.Compression
{
    [InjectedSingleton()]
    public interface IFolderArchiveBuilder
    {
        FolderRecord BuildFileStructureToCompress(string sourcePath, params string[] compressedFileExtensions);
        void DecompressFileStructureToDisk(FolderRecord folderRecord, string targetPath);
    }
}
