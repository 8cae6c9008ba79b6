/*
 * Starts a palette export through an app export plugin. It takes the export type, color space,
 * lighting spec, workflow run state and default folder, and completion is reported through
 * doneAction with an AppExportCompleteEventPayload. The Begin variant takes identical arguments.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ImportExport;
using WelroLio.Core.ImportExport.AppExport;

namespace WelroLio.UI.ImportExport
{
    public interface IAppExportStarter
    {
        void ExportUsingPlugin(
            IAppExportPlugin appExportPlugin, IPalette palette, 
            ColorExportTypes exportType, ColorSpaces colorSpace, IColorSpec lightingSpec, WorkflowRunState workflowRunState,
            string defaultFolderPath, System.Action<AppExportCompleteEventPayload> doneAction);
        void BeginExportUsingPlugin(
            IAppExportPlugin appExportPlugin, IPalette palette, 
            ColorExportTypes exportType, ColorSpaces colorSpace, IColorSpec lightingSpec, WorkflowRunState workflowRunState,
            string defaultFolderPath, System.Action<AppExportCompleteEventPayload> doneAction);
    }
}
