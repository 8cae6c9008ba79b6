namespace WelroLio.UI.DnD
{
    /// <summary>
    /// Handles the requests to import files dropped on a view.
    /// </summary>
    public interface IDroppedFilesRequestWatcher
    {
    }
}
