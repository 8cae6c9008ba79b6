/*
 * Exposes every app export plugin, the visible subset, lookup by UniqueId, and a flag for whether
 * tints are required.
 */
using System.Collections.Generic;

namespace WelroLio.Core.ImportExport
{
    public interface IAppExportPluginProvider
    {
        IList<IAppExportPlugin> AppExportPlugins { get; }
        IList<IAppExportPlugin> VisibleAppExportPlugins { get; }
        IAppExportPlugin GetPluginById(string uniqueId);
        bool AreTintsRequired { get; }
    }
}
