/*
 * Immutable record pairing a workflow with the palettes that triggered it and a preformatted
 * string of their names for display.
 */
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ImportExport.AppExport;

namespace WelroLio.UI.Views
{
	public class WorkflowAutoRunEntry
	{
		public WorkflowAutoRunEntry(Workflow workflow, IList<IPalette> palettes, string paletteNames)
		{
			Workflow = workflow;
			Palettes = palettes;
			PaletteNames = paletteNames;
		}

		public Workflow Workflow { get; private set; }
		/// <summary>
		/// Reads Workflow on each access, so a null workflow makes it throw.
		/// </summary>
		public string WorkflowName { get { return Workflow.Name; } }
		public IList<IPalette> Palettes { get; private set; }
		public string PaletteNames { get; private set; }
	}
}
