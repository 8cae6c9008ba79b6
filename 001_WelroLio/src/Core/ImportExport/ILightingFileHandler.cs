/*
 * Reacts to a lighting file being added, deleted or modified, given its path.
 */
namespace WelroLio.Core.ImportExport
{
    public interface ILightingFileHandler
    {
        void HandleNewLighting(string filePath);
        void HandleLightingDeleted(string filePath);
        void HandleLightingModified(string filePath);
    }
}
