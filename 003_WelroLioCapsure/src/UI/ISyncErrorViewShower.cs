/*
 * Declares showing the error view and reporting whether there is anything to show.
 */
namespace WelroLio.Capsure.UI
{
    public interface ISyncErrorViewShower
    {
        bool HasErrorsOrWarningsToShow { get; }
        void ShowErrorView();
    }
}
