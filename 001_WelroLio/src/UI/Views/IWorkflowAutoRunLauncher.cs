/*
 * Entry point that opens the workflow auto-run prompt for newly created and updated palettes.
 */
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;

namespace WelroLio.UI.Views
{
    public interface IWorkflowAutoRunLauncher
    {
        void ShowWorkflowAutoRunPrompt(IList<IPalette> newPalettes, IList<IPalette> updatedPalettes);
    }
}
