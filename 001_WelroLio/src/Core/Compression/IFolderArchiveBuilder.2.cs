namespace WelroLio.Core.Compression
{
    /// <summary>
    /// Builds folder records for archiving and writes them back to disk.
    /// </summary>
    public interface IFolderArchiveBuilder
    {
        /// <summary>
        /// Enumerate the contents of a folder and it subfolders (if any) and return top-level folder record
        /// of complete folder heirarchy.
        /// </summary>
        FolderRecord BuildFileStructureToCompress(string sourcePath, params string[] compressedFileExtensions);

        /// <summary>
        /// Writes the folder hierarchy under topLevelFolder to the target path.
        /// </summary>
        void DecompressFileStructureToDisk(FolderRecord topLevelFolder, string targetPath);
    }
}
