namespace PrilaRo.Views
{
    using WelroLio.UI.ImportExport;

    /// <summary>
    /// A command item that only marks a separator line in the export menu.
    /// </summary>
    public interface ISeparatorAppExportCommandItem : IAppExportCommandItem
    {
    }
}
