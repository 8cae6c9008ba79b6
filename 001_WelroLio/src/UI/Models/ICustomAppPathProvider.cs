using System.Collections.Generic;
using WelroLio.Core.ImportExport;

namespace WelroLio.UI.Models
{
    /// <summary>
    /// This interface allows users to set custom local paths, repersenting executables
    /// on the current machine which will be used on an export run, using the specified corresponding plugin.
    /// If a path is found it is used to launch the desired export  workflow, instead of requiring the plugin to discover the paths to
    /// the currently installed applications.
    /// </summary>
    public interface ICustomAppPathProvider
    {
        /// <summary>
        /// Paths are kept per plugin; RemoveCustomPaths takes only the plugin, so it drops all of
        /// that plugin's paths.
        /// </summary>
        void AddCustomPath(IAppExportPlugin plugin, string exePath);
        /// <summary>
        /// Fills the caller's list instead of returning one.
        /// </summary>
        void GetCustomPaths(IAppExportPlugin plugin, string fileName, IList<string> paths);
        bool HasCustomPaths(IAppExportPlugin plugin);
        void RemoveCustomPaths(IAppExportPlugin plugin);
    }
}
