/*
 * Delegate with the same shape as IAppExportPlugin.ExportPalette, so that method can be passed
 * around as a value. Its nullable bool allows three outcomes.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ImportExport.AppExport;
using WelroLio.UI.ImportExport;

namespace WelroLio.Core.ImportExport
{
    public delegate bool? ExportPaletteDelegate(IPalette palette, IPaletteExportSettings exportSettings, IAppPluginExportActivityItem activityItem, WorkflowRunState workflowRunState, string defaultFolderPath);

}
