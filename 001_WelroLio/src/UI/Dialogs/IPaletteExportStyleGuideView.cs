/*
 * An IWindow with no members of its own; only the type distinguishes it.
 */
using WelroLio.UI.Core;

namespace WelroLio.UI.Dialogs
{
    public interface IPaletteExportStyleGuideView : IWindow
    {
    }
}
