using WelroLio.Core.ItemObjects;

namespace WelroLio.Core.ImportExport
{
    /// <summary>
    /// An export colour space item the user can tick in the export options.
    /// </summary>
    public interface IPaletteExportColorSpaceSelectableItem : ISelectableItem<PaletteExportColorSpaceItem>
    {
    }
}
