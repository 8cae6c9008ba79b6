/*
 * Change-notifying, disposable model for a list of ColorInfo entries with a settable selected
 * index, a title, a back color and an index-carrying event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;
using ColorPickerLib;

namespace WelroLio.UI.Dialogs
{
    public interface ILibrary3DModel : INotifyPropertyChanged, IDisposable
    {
        event Action<int> SelectionIndexChanged;

        IList<ColorInfo> ColorInfoList { get; }
        int SelectedColorIndex { get; set; }
        String Title { get; }
        Color BackColor { get; }
    }
}
