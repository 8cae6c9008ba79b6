using System;
using System.ComponentModel;

namespace WelroLio.UI.Models
{
    /// <summary>
    /// A view model: it raises PropertyChanged and is disposed with its view.
    /// </summary>
    public interface IViewModelBase : INotifyPropertyChanged, IDisposable
    {
    }
}
