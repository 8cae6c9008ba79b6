/*
 * Saves workflow lists to an XML file and loads them back, by default from workflows.xml in the
 * user's application data root. After reading, each workflow is reconciled with the current
 * program. Its run triggers are swapped for the matching default trigger objects. Each step's
 * options are rebuilt from its plugin's default options, carrying stored values over where
 * allowed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ImportExport.AppExport
{
    [InjectedSingleton]
    public class WorkflowReaderWriter : IWorkflowReaderWriter
    {
        #region member variables

        public const String WorkflowFileName = "workflows.xml";
        private readonly IXmlSerializerWrapper<WorkflowList> _xmlSerializer;
        private readonly IFileUtility _fileUtility;
        private readonly IAppFileUtility _appFileUtility;
        private readonly IAppExportPluginProvider _appExportPluginProvider;
        private readonly IWorkflowRunTriggerUtility _workflowRunTriggerUtility;

        #endregion

        public WorkflowReaderWriter(IXmlSerializerWrapper<WorkflowList> xmlSerializer, IFileUtility fileUtility,
                                    IAppFileUtility appFileUtility, IAppExportPluginProvider appExportPluginProvider,
                                    IWorkflowRunTriggerUtility workflowRunTriggerUtility)
        {
            _xmlSerializer = xmlSerializer;
            _fileUtility = fileUtility;
            _appFileUtility = appFileUtility;
            _appExportPluginProvider = appExportPluginProvider;
            _workflowRunTriggerUtility = workflowRunTriggerUtility;
        }

        /// <summary>
        /// Used whenever a caller passes no path, for both reading and writing.
        /// </summary>
        private string GetFilePath()
        {
            var appConfigRootFolder = _appFileUtility.GetSpecialAppFolder(SpecialAppFolder.AppDataRootUser);
            return _fileUtility.CombinePath(appConfigRootFolder, WorkflowFileName);
        }

        public void WriteWorkflows(List<Workflow> workflows, string filePath = null)
        {
            // The caller's list is wrapped as-is in WorkflowList, the root type the serializer
            // writes.
            var workflowList = new WorkflowList { Workflows = workflows };
            filePath = filePath ?? GetFilePath();
            _xmlSerializer.WriteToFile(filePath, workflowList);
        }

        public List<Workflow> ReadWorkflows(string filePath = null)
        {
            filePath = filePath ?? GetFilePath();
            var workflowList = _xmlSerializer.ReadFromFile(filePath);
            // A null from the serializer is passed back as null rather than as an empty list.
            if (workflowList == null)
            {
                return null;
            }
            var result = workflowList.Workflows;
            // Entries are modified in place, so the returned list is the deserialized one after
            // these fix-ups.
            foreach (var workflow in result)
            {
                FinishDeserializingRunTriggers(workflow);
                FinishDeserializingSteps(workflow);
            }
            return result;
        }

        private void FinishDeserializingRunTriggers(Workflow workflow)
        {
            if (!workflow.HasRunTriggers)
            {
                return;
            }
            
            var defaultRunTriggers = _workflowRunTriggerUtility.DefaultRunTriggers;
            // Walks backwards so RemoveAt never shifts an entry not yet visited. Example: with
            // triggers [A, X, B] and X unknown, index 2 gets B's default, index 1 is removed and
            // index 0 gets A's default, leaving [A', B'].
            for (var i = workflow.RunTriggers.Count - 1; i >= 0; i--)
            {
                var runTrigger = workflow.RunTriggers[i];
                // A stored trigger is kept only if some default equals it, and it is then replaced
                // by that default instance.
                var defaultRunTrigger = defaultRunTriggers.FirstOrDefault(x => x.Equals(runTrigger));
                if (defaultRunTrigger == null)
                {
                    workflow.RunTriggers.RemoveAt(i);
                }
                else
                {
                    workflow.RunTriggers[i] = defaultRunTrigger;
                }
            }
        }

        private void FinishDeserializingSteps(Workflow workflow)
        {
            foreach (var eachStep in workflow.Steps)
            {
                // A step whose plugin isn't found keeps its stored options untouched.
                var plugin = _appExportPluginProvider.GetPluginById(eachStep.PluginUniqueId);
                if (plugin != null)
                {
                    var storedStepOptions = eachStep.Options.ToList();
                    // Options are cleared for every plugin that is found, so a plugin without step
                    // option support leaves the step with no options.
                    eachStep.Options.Clear();
                    if (plugin.SupportsWorkflowStepOptions)
                    {
                        var workflowStepOptions = plugin.DefaultWorkflowStepOptions;
                        foreach (var eachDefaultOptionCopy in workflowStepOptions)
                        {
                            // Stored options are matched to defaults by key. Stored keys the
                            // plugin no longer defines are dropped, and defaults with no stored
                            // entry keep their default value.
                            var storedOption = storedStepOptions.Where(eachOption => eachOption.Key == eachDefaultOptionCopy.Key).FirstOrDefault();
                            // A clone is added so later edits to the step don't change the
                            // plugin's default option.
                            var workflowStepOption = eachDefaultOptionCopy.Clone();
                            if (storedOption != null)
                            {
                                //a list option keeps its default value when the stored value is not one of its choices
                                if (eachDefaultOptionCopy.OptionType != WorkflowStepOptionTypes.List || eachDefaultOptionCopy.OptionValues.Count(x => x.Value == storedOption.Value) > 0)
                                {
                                    workflowStepOption.Value = storedOption.Value;
                                }
                            }
                            eachStep.Options.Add(workflowStepOption);
                        }
                    }
                }
            }
        }
    }
}
