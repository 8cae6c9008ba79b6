/*
 * Imports the given paths or a folder, and returns a ContainerItem.
 */
using System.Windows;
using WelroLio.Core.Config;
using WelroLio.Core.ItemObjects;
using WelroLio.Core.ImportExport;

namespace WelroLio.Core.ImportExport
{
    public interface IImportLauncher
    {
        ContainerItem ImportPaths(string[] paths);
        ContainerItem ImportFolder();
    }
}
