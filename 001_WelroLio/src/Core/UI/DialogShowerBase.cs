#region Using directives

using System.Windows;

#endregion

namespace WelroLio.Core.UI
{
    /// <summary>
    /// The is a base class that shows an application dialog to the user.
    /// </summary>
    public abstract class DialogShowerBase
    {
        protected readonly IDispatcherWrapper _dispatcherWrapper;

        protected DialogShowerBase(IDispatcherWrapper dispatcherWrapper)
        {
            _dispatcherWrapper = dispatcherWrapper;
        }

        protected Window GetNewWindowOwner()
        {
            // Application.Current.MainWindow may only be read on the UI thread, so it is fetched
            // through the dispatcher so that any thread can call this.
            return _dispatcherWrapper.SafeDispatch(() => Application.Current.MainWindow);
        }
    }
}
