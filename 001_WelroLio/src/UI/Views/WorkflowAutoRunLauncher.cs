/*
 * Decides, after palettes are downloaded or updated, which workflows have run triggers that apply,
 * and prompts the user to run them. ShowWorkflowAutoRunPrompt asks ShouldTriggerWorkflow about
 * each workflow that has both triggers and steps, and collects one entry per workflow that fires.
 * The dialog is shown only when at least one entry results, and its view model receives the
 * entries through Configure.
 */
using System.Collections.Generic;
using System.Linq;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ImportExport.AppExport;
using WelroLio.UI.Core;

namespace WelroLio.UI.Views
{
	public class WorkflowAutoRunLauncher : IWorkflowAutoRunLauncher
	{
		private readonly IWorkflowListModel _workflowListModel;
		private readonly IAppDialogShower _appDialogShower;

		public WorkflowAutoRunLauncher(IWorkflowListModel workflowListModel, IAppDialogShower appDialogShower)
		{
			_workflowListModel = workflowListModel;
			_appDialogShower = appDialogShower;
		}

		public void ShowWorkflowAutoRunPrompt(IList<IPalette> newPalettes, IList<IPalette> updatedPalettes)
		{
			// Both lists must be non-null; when both are empty, nothing is shown.
			if (newPalettes.Count == 0 && updatedPalettes.Count == 0)
			{
				return;
			}

			List<WorkflowAutoRunEntry> workflowAutoRunItems = new List<WorkflowAutoRunEntry>();
			foreach (Workflow workflow in _workflowListModel.Workflows)
			{
				IList<IPalette> affectedPalettes;
				// The && short-circuits, so ShouldTriggerWorkflow only runs for workflows that
				// have triggers and steps.
				if (workflow.HasRunTriggers && workflow.HasSteps && ShouldTriggerWorkflow(newPalettes, updatedPalettes, workflow, out affectedPalettes))
				{
					// Joins each palette's ToString result with a comma and space.
					string paletteNamesString = string.Join(", ", affectedPalettes);
					workflowAutoRunItems.Add(new WorkflowAutoRunEntry(workflow, affectedPalettes, paletteNamesString));
				}
			}

			if (workflowAutoRunItems.Count == 0)
			{
				return;
			}

			_appDialogShower.CreateAndShowDialogFor<IWorkflowAutoRunViewModel>(vm => vm.Configure(workflowAutoRunItems));
		}

		/// <summary>
		/// Returns true when any trigger fires, filling affectedPalettes with the union of palettes
		/// from the fired triggers, without duplicates. New palettes count whatever their status;
		/// updated ones count only with Normal status. For example, new [A] and updated [B Normal,
		/// C other] with both "any" triggers give true and [A, B]. Trigger types other than these
		/// three are ignored.
		/// </summary>
		private static bool ShouldTriggerWorkflow(ICollection<IPalette> newPalettes, ICollection<IPalette> updatedPalettes, Workflow workflow, out IList<IPalette> affectedPalettes)
		{
			bool anyNewPalettes = newPalettes.Count > 0;
			bool anyUpdatedPalettes = updatedPalettes.Count(x => x.Status == PaletteStatus.Normal) > 0;

			affectedPalettes = new List<IPalette>();

			bool doTriggerWorkflow = false;
			for (int i = 0; i < workflow.RunTriggers.Count; ++i)
			{
				WorkflowRunTrigger runTrigger = workflow.RunTriggers[i];
				if (runTrigger.TriggerType == WorkflowRunTriggerTypes.AnyNewPaletteDownloaded)
				{
					if (anyNewPalettes)
					{
						doTriggerWorkflow = true;
						foreach (IPalette palette in newPalettes)
						{
							if (!affectedPalettes.Contains(palette))
							{
								affectedPalettes.Add(palette);
							}
						}
					}
				}
				else if (runTrigger.TriggerType == WorkflowRunTriggerTypes.AnyPaletteUpdated)
				{
					if (anyUpdatedPalettes)
					{
						doTriggerWorkflow = true;
						foreach (IPalette palette in updatedPalettes)
						{
							if (palette.Status == PaletteStatus.Normal && !affectedPalettes.Contains(palette))
							{
								affectedPalettes.Add(palette);
							}
						}
					}
				}
				else if (runTrigger.TriggerType == WorkflowRunTriggerTypes.Palette)
				{
					// A palette-specific trigger fires only when that palette was updated with
					// Normal status, and it then adds only that palette.
					if (updatedPalettes.Count(x => x.ObjectId == runTrigger.PaletteObjectId && x.Status == PaletteStatus.Normal) > 0)
					{
						doTriggerWorkflow = true;
						foreach (IPalette palette in updatedPalettes)
						{
							if (palette.ObjectId == runTrigger.PaletteObjectId && palette.Status == PaletteStatus.Normal && !affectedPalettes.Contains(palette))
							{
								affectedPalettes.Add(palette);
							}
						}
					}
				}
			}

			return doTriggerWorkflow;
		}
	}
}
