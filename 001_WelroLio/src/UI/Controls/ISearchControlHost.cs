/*
 * Implemented by any type that exposes a SearchControl instance to callers.
 */
namespace WelroLio.UI.Controls
{
    public interface ISearchControlHost
    {
        SearchControl SearchControl { get; }
    }
}
