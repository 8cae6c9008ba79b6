/*
 * A search entry that pairs a display string with a settable object value.
 */
namespace WelroLio.UI.Controls
{
    public interface ISearchControlDataSource
    {
        string DisplayDescription { get; }
        object Value { get; set; }
    }
}
