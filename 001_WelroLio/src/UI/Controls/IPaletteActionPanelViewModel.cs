/*
 * Disposable, change-notifying view model that reports whether a filter is applied.
 */
using System;
using System.ComponentModel;

namespace WelroLio.UI.Controls
{
    public interface IPaletteActionPanelViewModel : INotifyPropertyChanged, IDisposable
    {
        Boolean HasFilterApplied { get; }
    }
}
