/*
 * Wraps a palette export color space item so it can be listed and selected, adding no behavior of
 * its own.
 */
namespace WelroLio.Core.ImportExport
{
  using ItemObjects;
  using Utility;

    public class PaletteExportColorSpaceSelectableItem : SelectableItem<PaletteExportColorSpaceItem>, IPaletteExportColorSpaceSelectableItem
    {
        public PaletteExportColorSpaceSelectableItem(PaletteExportColorSpaceItem item, IDelegateHelper delegateHelper)
            : base(item, delegateHelper)
        {
        }
    }
}
