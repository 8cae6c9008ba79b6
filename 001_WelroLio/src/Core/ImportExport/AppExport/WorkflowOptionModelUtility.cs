namespace WelroLio.Core.ImportExport.AppExport
{
    using System;
    using System.Collections.Generic;

    using WelroLio.Core.ColorObjects;
    using WelroLio.Core.Config;
    using WelroLio.Core.Utility;
    using WelroLio.Properties;
    

    /// <summary>
    /// A utility for creating options for a workflow step available to the user.
    /// </summary>
    [InjectedSingleton]
    public class WorkflowOptionModelUtility : IWorkflowOptionModelUtility
    {
        /// <summary>
        /// String used to indiciator that the value used for a type is a Bridge option.
        /// </summary>
        /// <remarks>
        /// This string is cross platform. It will not change when the culture changes.
        /// </remarks>
        private const string BridgeNonLocalizedIndicator = "Bridge";

        private readonly ILocalizedStringUtility _localizedStringUtility;
        private readonly IDelegateHelper _delegateHelper;
        private readonly ILogger _logger;

        public WorkflowOptionModelUtility(ILocalizedStringUtility localizedStringUtility, IDelegateHelper delegateHelper, ILogger logger)
        {
            _localizedStringUtility = localizedStringUtility;
            _delegateHelper = delegateHelper;
            _logger = logger;
        }

        public WorkflowStepOption CreateColorSpaceOption(IEnumerable<ColorSpaces> supportedColorSpaces, string optionKey, ColorSpaces defaultColorSpace)
        {
            // Gives keys that survive culture changes paired with localized display names.
            var options = CreateWorkflowStepListOptions(supportedColorSpaces);

            var colorSpaceOption = new WorkflowStepOption
            {
                Key = optionKey,
                DisplayName = Resources.WorkflowOptionModelUtility_ColorSpace_DisplayName,
                DisplayDescription = Resources.WorkflowOptionModelUtility_ColorSpace_DisplayDescription,
                Value = defaultColorSpace.ToString(),
                OptionType = WorkflowStepOptionTypes.List,
                OptionValues = options
            };

            return colorSpaceOption;
        }

        /// <summary>
        /// Creates a List of 'WorkflowStepListOption', where the <see cref="WorkflowStepListOption.Key"/> is 
        /// 'value' used for adding a color space to a list, and the the 
        /// <see cref="WorkflowStepListOption.Description"/> is the display name of the value.
        /// </summary>
        /// <remarks>
        /// The 'value' for the color space is culture independent, while the display name is
        /// depedent on the culture.
        /// </remarks>
        private IList<WorkflowStepListOption> CreateWorkflowStepListOptions(IEnumerable<ColorSpaces> supportedColorSpaces)
        {
            var options = new List<WorkflowStepListOption>();

            // Each Bridge-capable space yields two entries: for Lab, "Lab" and "Lab (Bridge)"; Rgb
            // yields only "Rgb (Bridge)".
            foreach (var colorSpace in supportedColorSpaces)
            {
                // RGB is only offered as a Bridge color space value.
                if (colorSpace != ColorSpaces.Rgb)
                {
                    // First create the normal color spaces.
                    options.Add(new WorkflowStepListOption(
                        colorSpace.ToString(), 
                        _localizedStringUtility.GetLocalizedColorSpaceName(colorSpace)));
                }

                // If the current color space is able to be converted into a values used by Bridge:
                // So create a duplicate non-localized option that sets the color space to a Bridge value.
                if (CanBeBridgeColorSpace(colorSpace))
                {
                    // Value key i-e 'Lab (Bridge)'
                    string bridgeValue = string.Format("{0} ({1})", colorSpace, BridgeNonLocalizedIndicator);

                    // Display name i-e 'Lab (ZenviraLIVE)'
                    string bridgeDisplayName = string.Format("{0} ({1})",
                        _localizedStringUtility.GetLocalizedColorSpaceName(colorSpace),
                        Resources.WorkflowOptionModelUtility_BridgeIndicator_DisplayName);

                    // The key uses the fixed indicator so parsing does not depend on the current
                    // culture.
                    options.Add(new WorkflowStepListOption(bridgeValue, bridgeDisplayName));
                }
            }

            return options;
        }

        /// <summary>
        /// Checks if the passed in colorSpace is one of those mentioned in the other 'CreateWorkflowStepListOptions' method.
        /// This is used to see if an additional local color space value needs to be added for Bridge.
        /// </summary>
        private static bool CanBeBridgeColorSpace(ColorSpaces colorSpace)
        {
            // Must match the parsing below: any space listed here must come back from a "Name
            // (Bridge)" key.
            switch (colorSpace)
            {
                case ColorSpaces.Cmyk:
                case ColorSpaces.CmykPlusN:
                case ColorSpaces.Rgb:
                case ColorSpaces.Lab:
                    return true;
                default:
                    return false;
            }
        }
        
        /// <summary>
        /// Parses a string which has <see cref="ColorSpaces"/> and <see cref="ColorExportTypes"/> information in it. 
        /// </summary>
        /// <remarks>
        /// The string can be either a string representation of a ColorSpaces, or the string returned by 
        /// <see cref="CreateWorkflowStepListOptions"/> for the value of the ColorSpace
        /// (i-e Lab, or Lab (Bridge) can be passed).
        /// </remarks>
        public void ParseTypeAndColorSpace(string value, IEnumerable<ColorSpaces> supportedColorSpaces, 
            out ColorSpaces colorSpace, out ColorExportTypes colorExportType)
        {
            // supportedColorSpaces is not used when parsing.
            string stringValueToParse = value;
            // Plain color space names mean an original, non-Bridge export.
            ColorExportTypes parsedColorExportType = ColorExportTypes.Original;

            // Check for Bridge
            // 
            // This is the bridge color option or the normal one.
            if (value.Contains(BridgeNonLocalizedIndicator))
            {
                // Turned on Bridge option. 
                parsedColorExportType = ColorExportTypes.Bridge;
                
                // Parse out the iner color space value.
                stringValueToParse = value.Substring(0, value.IndexOf(' '));
            }

            // On failure colorSpace holds the enum's default value, so callers must check for
            // NotSet.
            if (Enum.TryParse(stringValueToParse, out colorSpace))
            {
                colorExportType = parsedColorExportType;
                return;
            }

            // No color space found.
            colorExportType = ColorExportTypes.NotSet;
            
            // We could not match the value to a color space.
            return;
        }

        public WorkflowStepOption CreateExportDirectoryPathOption()
        {
            // No default value, so the user must choose a folder.
            var exportDirectoryPathOption = new WorkflowStepOption
                {
                    Key = WorkflowStepOptionKeys.ExportDirectoryPath,
                    DisplayName = Resources.WorkflowOptionModelUtility_ExportDirectoryPath_Name,
                    DisplayDescription = Resources.WorkflowOptionModelUtility_ExportDirectoryPath_Description,
                    OptionType = WorkflowStepOptionTypes.FolderPath
                };

            return exportDirectoryPathOption;
        }
    
        /// <summary>
        /// Port common step logic involved with IAppExportPlugin steps.
        /// </summary>
        public bool IsOptionSetInStep(IAppExportPlugin appExportPlugin, WorkflowStep workflowStep, string optionKey, Action<AppExportCompleteEventPayload> doneAction)
        {
            if (!workflowStep.HasOptionWithKey(optionKey))
            {
                // The failure is reported through doneAction here, so the caller need only stop
                // when this returns false.
                _logger.ErrorFormat("Unable to find key [{0}] in workflow for plugin [{1}]", optionKey, workflowStep.PluginUniqueId);
                // Invoke, not BeginInvoke, so completion is reported before this returns false.
                _delegateHelper.Invoke(doneAction, new AppExportCompleteEventPayload(appExportPlugin.DisplayName, false));

                return false;
            }

            return true;
        }

        /// <summary>
        /// Option keys for key/value options.
        /// </summary>
        public static class WorkflowStepOptionKeys
        {
            /// <summary>
            /// Stable key stored in workflows; renaming it orphans saved values.
            /// </summary>
            public const string ExportDirectoryPath = "ExportDirectoryPath";
        }
    }
}
