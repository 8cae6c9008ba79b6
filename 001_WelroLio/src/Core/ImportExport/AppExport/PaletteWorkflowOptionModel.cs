/*
 * Builds the options a palette export plugin offers inside a workflow step (color space, lighting
 * spec and export directory), and when a step runs it turns the step's stored values into an
 * export call. The option list is generated lazily on first access and then cached. The color
 * space and lighting spec options are also kept in fields, so they can be found again or removed
 * from that cached list. BeginExportForWorkflowStep reads values from the step while the color
 * space option is still in the list. Once RemoveColorSpaceOptions has taken it out, it uses the
 * values held by the model's own options instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelroLio.Core.Config;
using WelroLio.Core.Models;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Utility;
using WelroLio.Properties;
using WelroLio.UI.ImportExport;

namespace WelroLio.Core.ImportExport.AppExport
{
    public class PaletteWorkflowOptionModel : IPaletteWorkflowOptionModel
    {
        #region member variables
        private readonly IAppExportPlugin _appExportPlugin;
        private readonly IColorSpecListModel _colorSpecListModel;
        private readonly IAppExportStarter _appExportStarter;
        protected readonly IWorkflowOptionModelUtility _workflowOptionModelUtility;
        protected readonly ILogger _logger;
        private readonly IWorkflowColorSpecResolver _workflowColorSpecResolver;
        private readonly ILightingSpecSelectionModel _lightingSpecSelectionModel;
        /// <summary>
        /// Null until first generated. After that the same list instance is returned, and
        /// RemoveColorSpaceOptions may edit it.
        /// </summary>
        private List<WorkflowStepOption> _workflowStepOptions;
        private WorkflowStepOption _colorSpaceOption;
        private WorkflowStepOption _lightingSpecOption;
        #endregion
        
        #region construction
        public PaletteWorkflowOptionModel(IModelContextListModel modelContextListModel, IAppExportPlugin appExportPlugin, IColorSpecListModel colorSpecListModel, IAppExportStarter appExportStarter, 
            IWorkflowOptionModelUtility workflowOptionModelUtility, ILogger logger, IWorkflowColorSpecResolver workflowColorSpecResolver)
        {
            _appExportPlugin = appExportPlugin;
            _colorSpecListModel = colorSpecListModel;
            _appExportStarter = appExportStarter;
            _workflowOptionModelUtility = workflowOptionModelUtility;
            _logger = logger;
            _workflowColorSpecResolver = workflowColorSpecResolver;
            _lightingSpecSelectionModel = modelContextListModel.PrimaryContext.LightingSpecSelectionModel;
        }
        #endregion

        #region properties
        public IList<WorkflowStepOption> WorkflowStepOptions
        {
            // Returns the cached list when there is one; otherwise generation also fills the two
            // option fields below.
            get { return _workflowStepOptions ?? GenerateWorkflowStepOptions(); }
        }
        
        private IList<WorkflowStepOption> GenerateWorkflowStepOptions()
        {
            _colorSpaceOption = _workflowOptionModelUtility.CreateColorSpaceOption(_appExportPlugin.SupportedColorSpaces, WorkflowStepOptionKeys.ColorSpace, _appExportPlugin.DefaultColorSpace);
            var exportDirectoryPathOption = _workflowOptionModelUtility.CreateExportDirectoryPathOption();
            // Only entries equal to the default D50 or D65 specs are offered, in the order they
            // appear in the list model.
            var availableLightingSpecs = _colorSpecListModel.ColorSpecs.Where(colorSpec => colorSpec != null && (colorSpec.Equals(ColorSpecListModel.DefaultD50ColorSpec, false) || colorSpec.Equals(ColorSpecListModel.DefaultD65ColorSpec, false))).ToList();
            var globalLightingSpec = _lightingSpecSelectionModel.SelectedLightingSpec;
            // The globally selected lighting spec becomes the default value if it is among the
            // offered specs; otherwise the first offered spec is used, so at least one must be
            // present. Example: with offered [D50, D65] and D65 selected the value is D65's name;
            // with a custom spec selected it is D50's name.
            var lightingSpecValue = availableLightingSpecs.Contains(globalLightingSpec) ? globalLightingSpec.Name : availableLightingSpecs[0].Name;
            _lightingSpecOption = new WorkflowStepOption
            {
                Key = WorkflowStepOptionKeys.LightingSpecName,
                DisplayName = Resources.BaseAppExportPlugin_LightingSpecName_DisplayName,
                DisplayDescription = Resources.BaseAppExportPlugin_LightingSpecName_DisplayDescription,
                Value = lightingSpecValue,
                OptionType = WorkflowStepOptionTypes.List,
                OptionValues = availableLightingSpecs.Select(colorSpec => new WorkflowStepListOption(colorSpec.Name)).ToList(),
            };
            // The list order is color space, lighting spec, export directory. The directory option
            // isn't kept in a field, so RemoveColorSpaceOptions leaves it in place.
            _workflowStepOptions = new List<WorkflowStepOption> {_colorSpaceOption, _lightingSpecOption, exportDirectoryPathOption };
            return _workflowStepOptions;
        }

        /// <summary>
        /// Makes sure the workflow step options, and with them the color space and lighting spec options, have been generated.
        /// </summary>
        private void CheckWorkflowStepOptionsGenerated()
        {
            if (_workflowStepOptions != null)
            {
                return;
            }
            GenerateWorkflowStepOptions();
        }
        
        public bool BeginExportForWorkflowStep(IAppExportPlugin appExportPlugin, WorkflowStep workflowStep,
                                               IPalette palette, WorkflowRunState workflowRunState, Action<AppExportCompleteEventPayload> doneAction)
        {
            string workflowStepColorSpace;
            string workflowStepLightingSpecName;

            // The step's own values are used only when the plugin supports step options and the
            // color space option is still in the list. The WorkflowStepOptions access here also
            // generates the options if needed.
            if (appExportPlugin.SupportsWorkflowStepOptions && WorkflowStepOptions.Contains(_colorSpaceOption))
            {
                var colorOptionSet = _workflowOptionModelUtility.IsOptionSetInStep(appExportPlugin, workflowStep, WorkflowStepOptionKeys.ColorSpace, doneAction);
                // The && short-circuits, so the lighting spec check runs only when the color space
                // is set; a missing value for either logs an error and returns false.
                var lightingSpecSet = colorOptionSet && _workflowOptionModelUtility.IsOptionSetInStep(appExportPlugin, workflowStep, WorkflowStepOptionKeys.LightingSpecName, doneAction);
                if (!colorOptionSet || !lightingSpecSet)
                {
                    _logger.ErrorFormat("Unable to start workflow step for plugin [{0}] because the required options are missing", workflowStep.PluginUniqueId);
                    return false;
                }
                workflowStepColorSpace = workflowStep.GetOptionByKey(WorkflowStepOptionKeys.ColorSpace).Value;
                workflowStepLightingSpecName = workflowStep.GetOptionByKey(WorkflowStepOptionKeys.LightingSpecName).Value;
            }
            else
            {
                // Generation must happen before the two fields are read, or they would still be
                // null.
                CheckWorkflowStepOptionsGenerated();
                workflowStepColorSpace = _colorSpaceOption.Value;
                workflowStepLightingSpecName = _lightingSpecOption.Value;
            }
            ColorSpaces colorSpaceToExportIn;
            ColorExportTypes exportType;
            // One stored string yields both the export type and the color space, checked against
            // the plugin's supported spaces.
            _workflowOptionModelUtility.ParseTypeAndColorSpace(workflowStepColorSpace, appExportPlugin.SupportedColorSpaces, out colorSpaceToExportIn, out exportType);

            // The stored name is resolved against the palette to get the lighting spec object used
            // for the export.
            var lightingSpecToExportWith = _workflowColorSpecResolver.ResolveColorSpec(palette, workflowStepLightingSpecName);

            var exportDirectoryPath = workflowStep.GetOptionByKey("ExportDirectoryPath").Value;

            // Returning true only reports that the export was handed to the starter; doneAction is
            // passed along for completion.
            _appExportStarter.BeginExportUsingPlugin(appExportPlugin, palette, exportType, colorSpaceToExportIn, lightingSpecToExportWith,
                                                     workflowRunState, exportDirectoryPath, doneAction);

            return true;
        }

        public void RemoveColorSpaceOptions()
        {
            // Generating first makes the fields point at the instances in the cached list, so
            // Remove finds them. Removal changes only that list, which the Contains check in
            // BeginExportForWorkflowStep later reads.
            CheckWorkflowStepOptionsGenerated();
            WorkflowStepOptions.Remove(_colorSpaceOption);
            WorkflowStepOptions.Remove(_lightingSpecOption);
        }
        
        public static class WorkflowStepOptionKeys
        {
            /// <summary>
            /// These keys must match the option keys stored in workflow steps, because lookups go
            /// through GetOptionByKey and IsOptionSetInStep.
            /// </summary>
            public const string ColorSpace = "ColorSpace";
            public const string LightingSpecName = "LightingSpecName";
        }
        #endregion
    }
}
