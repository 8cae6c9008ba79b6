/*
 * Declares the contracts behind workflows: building and parsing step options, supplying default
 * run triggers, reading and writing workflow lists, and running a workflow against palettes. It
 * also defines the enums that classify option kinds and run triggers, and in each of them NotSet
 * comes first, so it is the default value.
 */
namespace WelroLio.Core.ImportExport.AppExport
{
    public interface IWorkflowOptionModelUtility
    {
        WorkflowStepOption CreateColorSpaceOption(
            System.Collections.Generic.IEnumerable<WelroLio.Core.ColorObjects.ColorSpaces> supportedColorSpaces,
            string optionKey,
            WelroLio.Core.ColorObjects.ColorSpaces defaultColorSpace);

        /// <summary>
        /// Reports its two results only through out parameters and returns nothing, so there is no
        /// success flag. C# obliges an implementation to assign both before it returns.
        /// </summary>
        void ParseTypeAndColorSpace(
            string value,
            System.Collections.Generic.IEnumerable<WelroLio.Core.ColorObjects.ColorSpaces> supportedColorSpaces,
            out WelroLio.Core.ColorObjects.ColorSpaces colorSpace,
            out ColorExportTypes colorExportType);

        WorkflowStepOption CreateExportDirectoryPathOption();
        bool IsOptionSetInStep(IAppExportPlugin appExportPlugin, WorkflowStep workflowStep, string optionKey, System.Action<AppExportCompleteEventPayload> doneAction);
    }

    public interface IWorkflowRunTriggerUtility
    {
        System.Collections.Generic.IList<WorkflowRunTrigger> DefaultRunTriggers
		{
			get;
		}
    }
    
    public interface IWorkflowReaderWriter
    {
        /// <summary>
        /// When filePath is omitted it arrives as null, so what a null path means is left to each
        /// implementation.
        /// </summary>
        void WriteWorkflows(System.Collections.Generic.List<Workflow> workflows, string filePath = null);
        System.Collections.Generic.List<Workflow> ReadWorkflows(string filePath = null);
    }
    
    public interface IWorkflowRunner
    {
        bool IsRunning { get; }
        /// <summary>
        /// Because palettes is a params array, a call that lists no palettes passes an empty array.
        /// </summary>
        void BeginWorkflow(Workflow workflow, params WelroLio.Core.ColorObjects.IPalette[] palettes);
    }
    
    public enum WorkflowStepOptionTypes
    {
        NotSet,
        Boolean,
        List,
        FolderPath
    };

    public enum WorkflowRunTriggerTypes
    {
        NotSet,
        Palette,
        AnyNewPaletteDownloaded,
        AnyPaletteUpdated
    }
}
