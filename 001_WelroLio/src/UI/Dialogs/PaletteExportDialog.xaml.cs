/*
 * Window for the palette export view model: it binds to that view model, closes itself when the
 * view model raises CloseRequested, and unhooks that handler on disposal.
 */
using System;
using WelroLio.Core.UI;
using WelroLio.UI.Core;

namespace WelroLio.UI.Dialogs
{
    /// <summary>
    /// Interaction logic for PaletteExportDialog.xaml
    /// </summary>
    public partial class PaletteExportDialog : SkinnedToolWindow, IDisposable
    {
        private readonly IPaletteExportViewModel _paletteExportViewModel;

        private bool _disposed;

        /// <summary>
        /// Leaves the view model null and subscribes to nothing; only the other constructor wires
        /// CloseRequested and the DataContext.
        /// </summary>
        public PaletteExportDialog()
		{
			InitializeComponent();
        }

        public PaletteExportDialog(IPaletteExportViewModel paletteExportViewModel)
            : this()
        {
            _paletteExportViewModel = paletteExportViewModel;
            paletteExportViewModel.CloseRequested += OnCloseRequested;
            DataContext = _paletteExportViewModel;
        }

        ~PaletteExportDialog()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls, or the finalizer after one, do nothing;
            // SuppressFinalize runs only for an explicit Dispose.
            if (!_disposed)
            {
                Dispatcher.SafeDispatch(() => _paletteExportViewModel.CloseRequested -= OnCloseRequested);

                _disposed = true;

                if (disposing)
                {
                    GC.SuppressFinalize(this);
                }
            }
        }

        private void OnCloseRequested()
        {
            Dispatcher.SafeDispatch(Close);
        }
    }
}
