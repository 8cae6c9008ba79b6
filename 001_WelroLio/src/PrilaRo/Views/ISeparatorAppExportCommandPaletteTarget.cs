namespace PrilaRo.Views
{
    using WelroLio.UI.ImportExport;

    /// <summary>
    /// A palette target that only marks a separator line in the export menu.
    /// </summary>
    public interface ISeparatorAppExportCommandPaletteTarget : IAppExportCommandPaletteTarget
    {
    }
}
