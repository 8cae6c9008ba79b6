/*
 * Export-options window; the view only receives whether several items may be selected.
 */
using WelroLio.UI.Core;
using WelroLio.UI.Models;

namespace WelroLio.UI.Views
{
    public interface IPaletteExportOptionsView : IModelReferencingWindow
    {
        bool IsMultipleItemSelectionAllowed { set; }
    }
}
