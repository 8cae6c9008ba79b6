namespace WelroLio.Core.Filter
{
    /// <summary>
    /// Applies and resets palette filters when a filter request event is published.
    /// </summary>
    public interface IFilterRequestWatcher
    {
    }
}
