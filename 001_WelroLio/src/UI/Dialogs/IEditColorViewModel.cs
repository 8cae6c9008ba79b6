/*
 * Color edit model: a map from EditColorSpaces to strings, the current space with its sliders, and
 * the edited Color, plus reset, save and cancel commands, a SaveColorChanges flag and a
 * parameterless CloseRequested event.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using WelroLio.Core.ColorObjects;

namespace WelroLio.UI.Dialogs
{
    public interface IEditColorViewModel : INotifyPropertyChanged, IDisposable
    {
        // Events:
        event Action CloseRequested;

        // Properties:
        Dictionary<EditColorSpaces, String> ColorSpaces { get; }
        EditColorSpaces CurrentColorSpace { get; set; }
        ObservableCollection<IEditColorSlider> ColorSpaceSliders { get; }
        Color EditedColor { get; set; }
        Boolean SaveColorChanges { get; }

        // Commands:
        ICommand ResetCommand { get; }
        ICommand SaveCommand { get; }
        ICommand CancelCommand { get; }
    }
}
