/*
 * One change-notifying editable slider: a label, a minimum and maximum, a minimum change, the
 * current value and a format mask for showing it.
 */
using System;
using System.ComponentModel;

namespace WelroLio.UI.Dialogs
{
    public interface IEditColorSlider : INotifyPropertyChanged, IDisposable
    {
        string Label { get; set; }
        double MinValue { get; set; }
        double MaxValue { get; set; }
        double MinimumChange { get; set; }
        double CurrentValue { get; set; }
        string CurrentValueFormatMask { get; set; }
    }
}
