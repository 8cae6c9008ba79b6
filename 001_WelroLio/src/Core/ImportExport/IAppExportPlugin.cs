/*
 * Contract for a plugin that exports a palette to another application. Availability is checked in
 * general and per palette. Export runs either synchronously through ExportPalette or with a
 * completion callback through BeginExportPalette and BeginExportForWorkflowStep. FindExportPaths
 * gathers candidate target folders, and the color-space and tint members describe what the export
 * can carry.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ImportExport.AppExport;
using WelroLio.UI.ImportExport;
using System;
using System.Collections.Generic;

namespace WelroLio.Core.ImportExport
{
    public interface IAppExportPlugin
    {
        string UniqueId { get; }
        string UniqueFileId { get; }
        string DisplayName { get; }
        string DetailedDisplayName { get; }
        bool IsHiddenWhenUnavailable { get; }
        bool IsAvailable { get; }
        /// <summary>
        /// isForWorkflow lets the answer differ between a workflow run and a direct export.
        /// </summary>
        bool IsAvailableForPalette(IPalette palette, bool isForWorkflow);

        bool ShouldUsePrefixForExportFileNames { get; }
        IList<WelroLio.Core.ColorObjects.ColorSpaces> SupportedColorSpaces { get; }
        WelroLio.Core.ColorObjects.ColorSpaces DefaultColorSpace { get; }
        bool IsTintExportSupported { get; }
        /// <summary>
        /// Returned as a Type rather than an instance, so the plugin names its command item class
        /// without building one.
        /// </summary>
        Type AppPluginExportCommandItemType { get; }

        bool? ExportPalette(IPalette palette, IPaletteExportSettings exportSettings, IAppPluginExportActivityItem activityItem, WorkflowRunState workflowRunState, string defaultFolderPath);
        void BeginExportPalette(IPalette palette, IPaletteExportSettings exportSettings, IAppPluginExportActivityItem activityItem, WorkflowRunState workflowRunState, string defaultFolderPath, Action<AppExportCompleteEventPayload> doneAction);
        bool SupportsWorkflowStepOptions { get; }
        /// <summary>
        /// Default step options, which go with SupportsWorkflowStepOptions.
        /// </summary>
        IList<WorkflowStepOption> DefaultWorkflowStepOptions { get; }
        bool BeginExportForWorkflowStep(WorkflowStep workflowStep, IPalette palette, WorkflowRunState workflowRunState, Action<AppExportCompleteEventPayload> doneAction);

        // The ability to export to a path other than the known install directory for the specific plugin.
        bool SupportsCustomExportPaths { get; }
        /// <summary>
        /// Results come back through the paired out lists appNames and paths; findFirstPathOnly
        /// asks the search to stop after the first path found.
        /// </summary>
        void FindExportPaths(IPalette palette, string defaultFolderPath, out List<string> appNames, out List<string> paths, IPaletteExportSettings exportSettings, bool findFirstPathOnly);
    }
}
