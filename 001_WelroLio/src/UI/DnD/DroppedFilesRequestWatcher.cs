/*
 * Handles three published requests: build a new palette from dropped image files, fill an existing
 * palette from dropped files, and match one extracted color. The two file-based requests go
 * through the delegate helper. Each publishes a processing-drop flag around its work and reads the
 * files in order. For each readable image it shows an extraction dialog that may yield a palette,
 * and the first file that yields one ends the loop. Results go back out as events: a save request
 * for a new palette, or rename, cover-changed and extracted-colors-matched events for an existing
 * one. Subscriptions are made in the constructor, so creating the instance is enough to activate
 * the handlers.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Imaging;
using WelroLio.Properties;
using WelroLio.Core.Bridging;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Events;
using WelroLio.Core.ImportExport;
using WelroLio.Core.Models;
using WelroLio.Core.Utility;
using WelroLio.UI.Core;
using WelroLio.UI.Views;

namespace WelroLio.UI.DnD
{
    /// <summary>
    /// Watcher for drop request events related to dropped files, which shows dialogs and performs color extraction
    /// to create new or update existing palettes accordingly.
    /// </summary>
    [InjectedSingleton(AutoInstantiate = true)]
    public class DroppedFilesRequestWatcher : IDroppedFilesRequestWatcher
    {
        private readonly IEventAggregatorWrapper _eventAggregator;
        private readonly IImageFileImporter _imageFileImporter;
        private readonly IAppDialogShower _appDialogShower;
        private readonly IDelegateHelper _delegateHelper;
        private readonly IMatchExtractedColorsWorkerManager _matchExtractedColorsWorkerManager;
        private readonly IFileUtility _fileUtility;
        private readonly IDialogShower _dialogShower;
        private readonly IPaletteListModel _paletteListModel;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="eventAggregator">Event aggregator dependency.</param>
        /// <param name="imageFileImporter">Image file importer dependency.</param>
        /// <param name="appDialogShower">App dialog shower dependency.</param>
        /// <param name="delegateHelper">Delegate helper dependency.</param>
        /// <param name="matchExtractedColorsWorkerManager">Match extracted colors worker manager dependency.</param>
        /// <param name="fileUtility">The file utility decoendency.</param>
        /// <param name="dialogShower">The dialog shower dependency.</param>
        /// <param name="paletteListModel">The palette list model dependency.</param>
        public DroppedFilesRequestWatcher(IEventAggregatorWrapper eventAggregator, IImageFileImporter imageFileImporter, IAppDialogShower appDialogShower, IDelegateHelper delegateHelper, IMatchExtractedColorsWorkerManager matchExtractedColorsWorkerManager, IFileUtility fileUtility, IDialogShower dialogShower, IPaletteListModel paletteListModel)
        {
            _eventAggregator = eventAggregator;
            _imageFileImporter = imageFileImporter;
            _appDialogShower = appDialogShower;
            _delegateHelper = delegateHelper;
            _matchExtractedColorsWorkerManager = matchExtractedColorsWorkerManager;
            _fileUtility = fileUtility;
            _paletteListModel = paletteListModel;
            _dialogShower = dialogShower;
            // Subscribes only after every dependency field is assigned, because the handlers use
            // those fields.
            RegisterListeners();
        }

        /// <summary>
        /// Subscribes required listeners.
        /// </summary>
        private void RegisterListeners()
        {
            _eventAggregator.Subscribe<CreatePaletteFromDroppedFilesRequestedEventPayload>(OnCreatePaletteFromDroppedFilesRequested);
            _eventAggregator.Subscribe<ExtractColorsFromDroppedFilesRequestedEventPayload>(OnExtractColorsFromDroppedFilesRequested);
            _eventAggregator.Subscribe<BridgeExtractedColorRequestedEventPayload>(OnBridgeExtractedColorRequested);
        }

        /// <summary>
        /// Handler for <see cref="CreatePaletteFromDroppedFilesRequestedEventPayload"/>.
        /// </summary>
        /// <param name="e">Handled event.</param>
        private void OnCreatePaletteFromDroppedFilesRequested(CreatePaletteFromDroppedFilesRequestedEventPayload e)
        {
            // Hands the work to the delegate helper's BeginInvoke instead of running dialogs
            // inside the subscriber callback.
            _delegateHelper.BeginInvoke(CreatePaletteFromDroppedFiles, e);
        }

        /// <summary>
        /// Handler for <see cref="CreatePaletteFromDroppedFilesRequestedEventPayload"/>.
        /// </summary>
        /// <param name="e">Handled event.</param>
        private void CreatePaletteFromDroppedFiles(CreatePaletteFromDroppedFilesRequestedEventPayload e)
        {
            // Listeners receive true before any dialog appears and false at the end, however the
            // loop exits.
            PublishProcessingDropStatus(true);

            byte[] fileData;
            BitmapImage image;
            // Files whose image comes back null are skipped; for example, dropping a text file and
            // then a PNG makes the PNG the first usable file.
            foreach (string filePath in e.FilePaths)
            {
                _imageFileImporter.ReadImageDataFromFile(filePath, out fileData, out image);
                if (image != null)
                {
                    // Proposes the file name without its extension as the palette name, so
                    // "sunset.jpg" suggests "sunset".
                    var paletteName = _fileUtility.GetFileNameWithoutExtension(filePath);
                    ICreatePaletteViewModel createPaletteViewModel = null;
                    var dialogResult = _appDialogShower.CreateAndShowDialogFor<ICreatePaletteViewModel>(vm =>
                    {
                        createPaletteViewModel = vm;
                        createPaletteViewModel.Configure(paletteName);
                    });
                    // dialogResult is a nullable bool, so both a cancel and a null result stop the
                    // whole drop, and the remaining files are not tried.
                    if (dialogResult != true || createPaletteViewModel == null)
                    {
                        break;
                    }

                    // Uses the name and context palette chosen in the create dialog and passes no
                    // bridge item name.
                    var paletteExtracted = GetExtractedPalette(filePath, e.ModelContext, fileData, image, createPaletteViewModel.PaletteName, null, createPaletteViewModel.ContextPaletteId, createPaletteViewModel.ContextPaletteName);
                    if (paletteExtracted != null)
                    {
                        // Only one palette is created per drop: the loop ends after the first
                        // successful extraction.
                        _eventAggregator.Publish(new PaletteSaveNewRequestedInContextEventPayload(paletteExtracted, e.ModelContext, true));
                        break;
                    }
                }
            }

            PublishProcessingDropStatus(false);
        }

        private void PublishProcessingDropStatus(bool isProcessingDrop)
        {
            _eventAggregator.Publish(new ProcessingDropEventPayload(isProcessingDrop));
        }

        /// <summary>
        /// Handler for <see cref="ExtractColorsFromDroppedFilesRequestedEventPayload"/>.
        /// </summary>
        /// <param name="e">Handled event.</param>
        private void OnExtractColorsFromDroppedFilesRequested(ExtractColorsFromDroppedFilesRequestedEventPayload e)
        {
            _delegateHelper.BeginInvoke(ExtractColorsFromDroppedFiles, e);
        }

        /// <summary>
        /// Handler for <see cref="ExtractColorsFromDroppedFilesRequestedEventPayload"/>.
        /// </summary>
        /// <param name="e">Handled event.</param>
        private void ExtractColorsFromDroppedFiles(ExtractColorsFromDroppedFilesRequestedEventPayload e)
        {
            PublishProcessingDropStatus(true);

            var palette = e.Palette;
            // Passes a bridge item name to the extraction only when the target palette has a
            // bridge item.
            var bridgeToColorFamilyName = palette.HasBridgeToItem ? palette.BridgeToItem.Name : null;
            IList<IColor> extractedColors = null;
            // Colors are added only when the palette's context id is non-empty and names a system
            // palette in the list model. Otherwise a message naming the context palette is shown,
            // and extractedColors stays null.
            if (string.IsNullOrEmpty(palette.ContextPaletteObjectId) || !_paletteListModel.HasSystemPaletteWithId(palette.ContextPaletteObjectId))
            {
                _dialogShower.ShowMessageDialog(Resources.DroppedFilesRequestWatcher_DragImageTitle, string.Format(Resources.DroppedFilesRequestWatcher_CannotAddColorsErrorMsg, palette.ContextPaletteName), MessageBoxImage.Exclamation);
            }
            else
            {
                byte[] fileData;
                BitmapImage image;
                foreach (string filePath in e.FilePaths)
                {
                    _imageFileImporter.ReadImageDataFromFile(filePath, out fileData, out image);
                    if (image != null)
                    {
                        // When the palette still has the default name, null is passed as the name
                        // so that the extraction chooses it; that name is then copied back and
                        // announced.
                        var useFileNameForPaletteName = palette.Name == Resources.DefaultPaletteName;
                        var extractedPaletteName = useFileNameForPaletteName ? null : e.Palette.Name;
                        var extractedPalette = GetExtractedPalette(filePath, e.ModelContext, fileData, image, extractedPaletteName, bridgeToColorFamilyName, palette.ContextPaletteObjectId, palette.ContextPaletteName);
                        if (extractedPalette != null)
                        {
                            if (useFileNameForPaletteName)
                            {
                                palette.Name = extractedPalette.Name;
                                _eventAggregator.Publish(new PaletteRenamedEventPayload(palette));
                            }

                            // Copies the cover data, its format and the cover image together, then
                            // announces the change. The source image data and image are copied
                            // afterwards without any event.
                            palette.SetHorizontalCoverData(extractedPalette.HorizontalCoverData, extractedPalette.HorizontalCoverDataFormat);
                            palette.HorizontalCoverImage = extractedPalette.HorizontalCoverImage;
                            _eventAggregator.Publish(new PaletteHorizontalCoverChangedEventPayload(palette));

                            palette.SourceImageData = extractedPalette.SourceImageData;
                            palette.SourceImage = extractedPalette.SourceImage;

                            // Keeps only the colors from the first file that produced a palette.
                            extractedColors = extractedPalette.Colors;
                            break;
                        }
                    }
                }
            }
            
            // The flag is lowered before the result is announced.
            PublishProcessingDropStatus(false);

            // Published on both branches with the request's placeholder token. When nothing was
            // extracted or the palette was rejected, the colors are null.
            _eventAggregator.Publish(new ExtractedColorsMatchedEventPayload(e.ModelContext, palette, e.PlaceholderToken, extractedColors));
        }

        /// <summary>
        /// Shows the extraction dialog. Its configure callback starts the work with the file path,
        /// its bytes and image, plus the optional name, bridge and context values. Afterwards the
        /// palette is read from that view model. A null result makes both callers move on to the
        /// next file.
        /// </summary>
        private IPalette GetExtractedPalette(string filePath, IModelContext modelContext, byte[] fileData, BitmapImage image, string customPaletteName = null, string customBridgeToItemName = null, string contextPaletteId = null, string contextPaletteName = null)
        {
            IBridgeExtractedColorsViewModel viewModel = null;
            _appDialogShower.CreateAndShowDialogFor<IBridgeExtractedColorsViewModel>(viewModelParam =>
            {
                viewModel    = viewModelParam;
                viewModel.ConfigureAndStartWorkFor(filePath, fileData, image, customPaletteName, customBridgeToItemName, modelContext, contextPaletteId, contextPaletteName);
            });
            
            return viewModel.ExtractedPalette;
        }

        /// <summary>
        /// Handler for <see cref="BridgeExtractedColorRequestedEventPayload"/>.
        /// </summary>
        /// <param name="e">Handled event.</param>
        private void OnBridgeExtractedColorRequested(BridgeExtractedColorRequestedEventPayload e)
        {
            // Unlike the file handlers, this one neither uses the delegate helper nor publishes
            // the processing flag. It starts matching on the worker manager, and the callback
            // republishes the result's colors with the original palette and placeholder token,
            // ignoring anyColorsMatched.
            _matchExtractedColorsWorkerManager.BeginMatching(e.ColorValueRgb, e.ModelContext, (resultPalette, anyColorsMatched) =>
            {
                _eventAggregator.Publish(new ExtractedColorsMatchedEventPayload(e.ModelContext, e.Palette, e.PlaceholderToken, resultPalette.Colors));
            });
        }
    }
}
