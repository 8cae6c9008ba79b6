/*
 * A disposable, change-notifying view model whose View property, of type T, is constrained to
 * IFrameworkElement.
 */
using System;
using System.ComponentModel;

using WelroLio.UI.Core;
namespace WelroLio.Core.UI
{
    public interface IViewInjectedViewModel<T> : IDisposable, INotifyPropertyChanged where T : IFrameworkElement
    {
        T View { get; set; }
    }
}
