/*
 * Saves a palette, with or without the folder structure, or saves only the folder structure.
 */
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.ImportExport
{
    public interface IBackgroundSaveModel
    {
        void SavePalette(Palette palette, bool saveFolderStructure);
        void SaveFolderStructureOnly();
    }
}
