/*
 * Tool window bound to an IEditColorViewModel that closes itself when the view model raises
 * CloseRequested. It follows the dispose pattern: explicit Dispose and the finalizer both detach
 * the handler once, and finalization is suppressed only after an explicit Dispose.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WelroLio.Core.UI;
using WelroLio.UI.Core;
using WelroLio.Properties;

namespace WelroLio.UI.Dialogs
{
    public partial class EditColorDialog : SkinnedToolWindow, IDisposable
    {
        private bool _disposed;

        public EditColorDialog()
        {
            InitializeComponent();
        }

        public EditColorDialog(IEditColorViewModel editColorViewModel) : this()
        {
            DataContext = editColorViewModel;
            editColorViewModel.CloseRequested += OnCloseRequested;
        }

        ~EditColorDialog()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                // DataContext is a dependency property that may only be read on the window's own
                // thread, which matters when this runs from the finalizer thread, so the detach is
                // sent through the dispatcher.
                Dispatcher.SafeDispatch(() =>
                {
                    IEditColorViewModel editColorViewModel = (IEditColorViewModel) DataContext;
                    editColorViewModel.CloseRequested -= OnCloseRequested;
                });

                _disposed = true;
                // Only an explicit Dispose suppresses the finalizer; the finalizer path passes
                // false.
                if (disposing) { GC.SuppressFinalize(this); }
            }
        }

        private void OnCloseRequested()
        {
            Close();
        }
    }
}
