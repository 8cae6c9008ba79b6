/*
 * Gives a view model a reference back to its view. The view model is read from the view's
 * DataContext, unwrapping an InjectionObjectDataProvider when one is present.
 */
using WelroLio.Core.Config;

using WelroLio.UI.Core;
namespace WelroLio.Core.UI
{
    public static class ViewInjector
    {
        public static void InjectViewModelReference<T>(T view) where T : IFrameworkElement
        {
            IViewInjectedViewModel<T> viewModel = GetTypedDataContext<IViewInjectedViewModel<T>>(view);
            viewModel.View = view;
        }

        public static T GetTypedDataContext<T>(IFrameworkElement view)
        {
            var injectedData = view.DataContext as InjectionObjectDataProvider;
            return (T)(injectedData != null ? injectedData.ProvidedInstance : view.DataContext);
        }
    }
}
