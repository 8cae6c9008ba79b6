namespace WelroLio.UI.DnD
{
    /// <summary>
    /// Shows and moves the drag adorners of the drag-and-drop view model it is built for.
    /// </summary>
    public interface IDragAdornerManager
    {
    }
}
