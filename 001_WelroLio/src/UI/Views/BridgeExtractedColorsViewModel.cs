/*
 * Drives the waiting dialog that imports a palette from an image and then matches its colors,
 * closing the dialog when the work ends. ConfigureAndStartWorkFor stores the inputs, shows the
 * preview and passes ImportAndBridgePalette to the delegate helper. The import hands the palette
 * to BeginMatching with OnWorkComplete as its callback, and OnWorkComplete closes the view through
 * the dispatcher wrapper. The _wasCancelled and _wasCompleted flags link the Closing handler to
 * this path, so ExtractedPalette keeps a result only when the work finished without cancellation
 * and with matched colors.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using WelroLio.Core.Bridging;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ImportExport;
using WelroLio.Core.Models;
using WelroLio.Core.Utility;
using WelroLio.UI.Core;
using WelroLio.UI.Models;
using WelroLio.Properties;

namespace WelroLio.UI.Views
{
    public class BridgeExtractedColorsViewModel : ViewReferencingModel<IBridgeExtractedColorsView>, IBridgeExtractedColorsViewModel
    {
        private readonly IMatchExtractedColorsWorkerManager _matchExtractedColorsWorkerManager;
        private readonly IDelegateHelper _delegateHelper;
        private readonly IDispatcherWrapper _dispatcherWrapper;
        private readonly IImageFileImporter _imageFileImporter;
        private readonly IDialogShower _dialogShower;

        /// <summary>
        /// Set when the view closes before the work completes; the import step and OnWorkComplete
        /// both read it, so a cancel during import still stops the run once the import returns.
        /// </summary>
        private bool _wasCancelled;
        /// <summary>
        /// Set only in OnWorkComplete on the uncancelled path; once true, OnViewClosing lets the
        /// final View.Close go through.
        /// </summary>
        private bool _wasCompleted;
        private string _filePath;
        private byte[] _fileData;
        private string _customPaletteName;
        private string _customBridgeToItemName;
        private IModelContext _modelContext;
        private string _userContextPaletteId;
        private string _userContextPaletteName;

        /// <summary>
        /// ImportAndBridgePalette casts this to BitmapImage, so any value assigned must be a
        /// BitmapImage or null.
        /// </summary>
        public ImageSource PreviewImage { get; set; }

        public IPalette ExtractedPalette { get; private set; }

        public BridgeExtractedColorsViewModel(IBridgeExtractedColorsView view, IDialogShower dialogShower, IMatchExtractedColorsWorkerManager matchExtractedColorsWorkerManager,
            IDelegateHelper delegateHelper, IDispatcherWrapper dispatcherWrapper, IImageFileImporter imageFileImporter)
            : base(view)
        {
            _dialogShower = dialogShower;
            _matchExtractedColorsWorkerManager = matchExtractedColorsWorkerManager;
            _delegateHelper = delegateHelper;
            _dispatcherWrapper = dispatcherWrapper;
            _imageFileImporter = imageFileImporter;

            // The subscription is made in the constructor so the closing guard is in place before
            // any work starts.
            RegisterListeners();
        }

        private void RegisterListeners()
        {
            View.Closing += OnViewClosing;
        }

        /// <summary>
        /// This is called when the user clicks on the close X in the upper right corner.  Don't allow
        /// that to happen, so:
        /// * cancel the close
        /// * process the work we were doing, and then close when done.
        /// </summary>
        private void OnViewClosing(object sender, CancelEventArgs e)
        {
            // If already completed, just allow the window to close...
            // but nothing should call us when not completed now.
            if (_wasCompleted)
            {
                return;
            }

            // User cancelled the operation...
            // Mark as cancelled, but don't cancel the close operation.
            // The work will continue, but now as cancelled, so we will close
            // when we get back and dispatch on the UI thread.
            _wasCancelled = true;

            // The palette exists only once the import has returned, so matching is cancelled only
            // then; an earlier close relies on the flag alone.
            if (ExtractedPalette != null)
            {
                _matchExtractedColorsWorkerManager.CancelTaskFor(ExtractedPalette);
            }

            // When the cancelled path later calls View.Close, this handler runs again, but because
            // ExtractedPalette is already null no second cancel request is made.
            ExtractedPalette = null;
        }

        public void ConfigureAndStartWorkFor(string filePath, byte[] fileData, BitmapImage image, string customPaletteName, string customBridgeToItemName, IModelContext modelContext, string userContextPaletteId, string userContextPaletteName)
        {
            PreviewImage = image;
            NotifyPropertyChanged("PreviewImage");

            // The inputs are kept in fields because ImportAndBridgePalette takes no parameters, so
            // they must be stored before the call below.
            _filePath = filePath;
            _fileData = fileData;
            _customPaletteName = customPaletteName;
            _customBridgeToItemName = customBridgeToItemName;
            _modelContext = modelContext;
            _userContextPaletteId = userContextPaletteId;
            _userContextPaletteName = userContextPaletteName;

            _delegateHelper.BeginInvoke(ImportAndBridgePalette);
        }

        private void ImportAndBridgePalette()
        {
            ExtractedPalette = _imageFileImporter.ImportPaletteFromImage(_filePath, _fileData, (BitmapImage) PreviewImage, _customPaletteName, _customBridgeToItemName);

            // A failed import or a cancel is reported as anyColorsMatched true, so no "no match"
            // message is shown; the window just closes with no palette.
            if ((ExtractedPalette == null) || _wasCancelled)
            {
                OnWorkComplete(null, true);
                return;
            }

            ExtractedPalette.ContextPaletteObjectId = _userContextPaletteId;
            ExtractedPalette.ContextPaletteName = _userContextPaletteName;

            // Match colors for the extracted image.
            _matchExtractedColorsWorkerManager.BeginMatching(ExtractedPalette, _modelContext, OnWorkComplete);
        }

        /// <summary>
        /// Example: cancelled means the palette is cleared and no message is shown; uncancelled
        /// with anyColorsMatched false means the error is shown and the palette is cleared;
        /// uncancelled and matched means the palette is kept.
        /// </summary>
        private void OnWorkComplete(IPalette resultPalette = null, bool anyColorsMatched = true)
        {
            if (_wasCancelled)
            {
                ExtractedPalette = null;
            }
            else
            {
                _wasCompleted = true;
            }

            if (_wasCompleted && !anyColorsMatched)
            {
                var contextPaletteName = _userContextPaletteName;

                // The message names the user's context palette that the colors were matched
                // against.
                _dialogShower.ShowMessageDialog(Resources.NoColorMatchCaption, 
                    string.Format(Resources.NoAcceptableColorMatchImage, contextPaletteName), MessageBoxImage.Error);

                ExtractedPalette = null;
            }

            // Close goes through the dispatcher wrapper instead of a direct call, and on the
            // success path _wasCompleted is already set, so the Closing handler lets it proceed.
            _dispatcherWrapper.SafeDispatch(View.Close);
        }
    }
}
