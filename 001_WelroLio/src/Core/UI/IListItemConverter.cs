/*
 * Declares a two-way object mapping between master list items and target list items.
 */
namespace WelroLio.Core.UI
{
    public interface IListItemConverter
    {
        object Convert(object masterListItem);
        object ConvertBack(object targetListItem);
    }
}
