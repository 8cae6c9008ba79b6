/*
 * View model injected into the sync error view, with a summary message and an observable list of
 * error lines; it is disposable.
 */
using System;
using System.Collections.ObjectModel;
using WelroLio.Core.UI;
using WelroLio.UI.Core;

namespace WelroLio.Capsure.UI
{
    public interface ISyncErrorViewModel : IViewInjectedViewModel<ISyncErrorView>, IDisposable
    {
        string ErrorMessage { get; }
        ObservableCollection<string> Errors { get; }
    }
}
