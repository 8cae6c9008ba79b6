/*
 * Wraps the singleton 3D library model for binding. Every property reads straight through to the
 * model, and the model's change notifications are raised again under the same name so the view
 * reads them anew.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;
using ColorPickerLib;
using WelroLio.Core.Config;
using WelroLio.Core.StateTrackers;
using WelroLio.UI.Models;

namespace WelroLio.UI.Dialogs
{
    [InjectedSingleton]
    public class Library3DViewModel : ViewModelBase,
        ILibrary3DViewModel
    {
        private readonly ILibrary3DModel _library3DModel;

        public Library3DViewModel(ILibrary3DModel library3DModel)
        {
            _library3DModel = library3DModel;
            RegisterListeners();
        }

        protected override void OnDispose()
        {
            // Mirrors RegisterListeners so the model no longer holds this view model through its
            // event.
            _library3DModel.PropertyChanged -= OnLibrary3DModelPropertyChanged;
        }

        private void RegisterListeners()
        {
            _library3DModel.PropertyChanged += OnLibrary3DModelPropertyChanged;
        }

        /// <summary>
        /// ColorInfoList also raises Title, because the model raises no Title when the top-level
        /// palette changes. Names other than the four handled here are ignored.
        /// </summary>
        private void OnLibrary3DModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ColorInfoList")
            {
                NotifyPropertyChanged(e.PropertyName);
                NotifyPropertyChanged("Title");
                return;
            }

            if (e.PropertyName == "SelectedColorIndex")
            {
                NotifyPropertyChanged(e.PropertyName);
                return;
            }

            if (e.PropertyName == "BackColor")
            {
                NotifyPropertyChanged(e.PropertyName);
                return;
            }
            
            if (e.PropertyName == "Title")
            {
                NotifyPropertyChanged(e.PropertyName);
                return;
            }
        }

        public IList<ColorInfo> ColorInfoList
        {
            get
            {
                return _library3DModel.ColorInfoList;
            }
        }

        public int SelectedColorIndex
        {
            get
            {
                return _library3DModel.SelectedColorIndex;
            }
            set
            {
                // The model ignores negative values, so clearing the selection does not raise
                // SelectionIndexChanged.
                _library3DModel.SelectedColorIndex = value;
            }
        }

        public string Title
        {
            get
            {
                return _library3DModel.Title;
            }
        }

        public Color BackColor
        {
            get
            {
                return _library3DModel.BackColor;
            }
        }
    }
}
