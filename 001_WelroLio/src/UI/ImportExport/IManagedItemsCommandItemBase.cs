namespace WelroLio.UI.ImportExport
{
    /// <summary>
    /// An export command item whose palette targets are the items of a managed list, plus the
    /// entry that opens that list's manager.
    /// </summary>
    public interface IManagedItemsCommandItemBase : IAppExportCommandItem
    {
    }
}
