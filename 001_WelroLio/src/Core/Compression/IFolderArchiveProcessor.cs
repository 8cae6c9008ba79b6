/*
 * Hook that is handed the top-level folder record of a tree that is being prepared for
 * compression.
 */
namespace WelroLio.Core.Compression
{
    public interface IFolderArchiveProcessor
    {
        void ProcessForCompress(FolderRecord topLevelFolder);
    }
}
