/*
 * Builds once the list of run triggers a workflow can use. It starts with two global triggers, any
 * new palette downloaded and any palette updated. It then adds one trigger per palette with Normal
 * status in the master standard group and in each downloaded group. The list is cached on first
 * access and never rebuilt, so palettes added later don't appear in it.
 */
using System.Collections.Generic;
using System.Linq;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Models;
using WelroLio.Core.Utility;
using WelroLio.Properties;

namespace WelroLio.Core.ImportExport.AppExport
{
    public class WorkflowRunTriggerUtility : IWorkflowRunTriggerUtility
    {
        private readonly IPaletteGroupModel _paletteGroupModel;
        private IList<WorkflowRunTrigger> _defaultRunTriggers;

        public WorkflowRunTriggerUtility(IPaletteGroupModel paletteGroupModel)
        {
            _paletteGroupModel = paletteGroupModel;
        }

        public IList<WorkflowRunTrigger> DefaultRunTriggers
        {
            get
            {
                // WorkflowReaderWriter replaces stored triggers with entries from this list, so
                // these instances are shared with loaded workflows.
                return _defaultRunTriggers ?? GenerateDefaultRunTriggers();
            }
        }

        private IList<WorkflowRunTrigger> GenerateDefaultRunTriggers()
        {
            _defaultRunTriggers = new List<WorkflowRunTrigger>();
            _defaultRunTriggers.Add(new WorkflowRunTrigger { TriggerType = WorkflowRunTriggerTypes.AnyNewPaletteDownloaded, DisplayName = Resources.WorkflowRunTrigger_AnyNewPaletteDownloaded_DisplayName });
            _defaultRunTriggers.Add(new WorkflowRunTrigger { TriggerType = WorkflowRunTriggerTypes.AnyPaletteUpdated, DisplayName = Resources.WorkflowRunTrigger_AnyPaletteUpdated_DisplayName });
            AddRunTriggersForGroup(_paletteGroupModel.MasterStandardGroup);
            foreach (var eachGroup in _paletteGroupModel.DownloadedGroup.Groups)
            {
                AddRunTriggersForGroup(eachGroup);
            }
            return _defaultRunTriggers;
        }

        private void AddRunTriggersForGroup(PaletteGroup paletteGroup)
        {
            var palettes = paletteGroup.Palettes;
            // A group with a null or empty palette collection adds nothing.
            if (palettes == null || palettes.Count == 0)
            {
                return;
            }
            _defaultRunTriggers.AddRange(palettes.Where(palette => palette.Status == PaletteStatus.Normal).Select(palette => new WorkflowRunTrigger(palette)));
        }
    }
}
