/*
 * Routes the palette commands raised in one WPF window to handlers that enable, disable and carry
 * them out. The constructor stores its collaborators and then registers every command binding and
 * key gesture at once, so each instance adds its own set of bindings to the window. Most handlers
 * read the current palette, color and selected indexes from the palette state tracker, then either
 * pass the edit to the logic object or open a dialog. Several dialogs run inside the browse
 * launcher's hide-and-execute call, and long export and print work is queued on the thread pool so
 * the dialog that started it can close first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using WelroLio.Core;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;
using WelroLio.Core.Printing;
using WelroLio.Core.StateTrackers;
using WelroLio.Core.UI;
using WelroLio.UI.Core;
using WelroLio.Core.Utility;
using WelroLio.Properties;
using WelroLio.UI.Dialogs;
using MessageBoxImage = System.Windows.MessageBoxImage;
using Palette = WelroLio.Core.ColorObjects.Palette;

namespace WelroLio.UI.Command {
   public class PaletteCommandHandler {
      private readonly Window _targetWindow;
      private readonly IPaletteStateTracker _paletteStateTracker;
      private readonly IDialogShower _dialogShower;
      private readonly IAppDialogShower _appDialogShower;
      private readonly IFileImportExportOptionProvider _fileImportExportOptionProvider;
      private readonly IFileImporterExporter _fileImporterExporter;
      private readonly IPaletteUploadModel _paletteUploadModel;
      private readonly IBrowsePaletteLauncher _browsePaletteLauncher;
      private readonly IPaletteCommandHandlerLogic _paletteCommandHandlerLogic;
      private readonly IFileUtility _fileUtility;
      private readonly IPaletteExportViewModelFactory _paletteExportViewModelFactory;
      private readonly IItemStateTracker _itemStateTracker;
      private readonly IClipboardUtility _clipboardUtility;

      /// <summary>
      /// Registration comes last because the bindings point at instance handlers that read the
      /// fields assigned just above.
      /// </summary>
      public PaletteCommandHandler(Window targetWindow, IPaletteStateTracker paletteStateTracker,
         IDialogShower dialogShower, IAppDialogShower appDialogShower,
         IFileImportExportOptionProvider fileImportExportOptionProvider,
         IFileImporterExporter fileImporterExporter, IPaletteUploadModel paletteUploadModel,
         IBrowsePaletteLauncher browsePaletteLauncher, IPaletteCommandHandlerLogic paletteCommandHandlerLogic,
         IFileUtility fileUtility, IPaletteExportViewModelFactory paletteExportViewModelFactory,
         IItemStateTracker itemStateTracker, IClipboardUtility clipboardUtility) {
         _targetWindow = targetWindow;
         _paletteStateTracker = paletteStateTracker;
         _dialogShower = dialogShower;
         _appDialogShower = appDialogShower;
         _fileImportExportOptionProvider = fileImportExportOptionProvider;
         _fileImporterExporter = fileImporterExporter;
         _paletteUploadModel = paletteUploadModel;
         _browsePaletteLauncher = browsePaletteLauncher;
         _paletteCommandHandlerLogic = paletteCommandHandlerLogic;
         _fileUtility = fileUtility;
         _paletteExportViewModelFactory = paletteExportViewModelFactory;
         _itemStateTracker = itemStateTracker;
         _clipboardUtility = clipboardUtility;

         RegisterCommandListeners();
      }

      /// <summary>
      /// Bindings on the window catch commands raised from any element inside it as they bubble up.
      /// Bindings added without a CanExecute handler (add, change, select, select indexes, go to
      /// bridged color) are treated by WPF as always enabled.
      /// </summary>
      private void RegisterCommandListeners() {
         var commandBindings = _targetWindow.CommandBindings;
         var inputBindings = _targetWindow.InputBindings;

         commandBindings.Add(new CommandBinding(PaletteCommands.ExportPaletteCommand,
            ExportPaletteCommand_Executed, ExportPaletteCommand_CanExecute));
         commandBindings.Add(new CommandBinding(PaletteCommands.ExportPaletteStyleGuideCommand,
            ExportPaletteStyleGuideCommand_Executed, ExportPaletteStyleGuideCommand_CanExecute));
         commandBindings.Add(new CommandBinding(ApplicationCommands.Print,
            PrintPalette_Executed, PrintPalette_CanExecute));
         commandBindings.Add(new CommandBinding(PaletteCommands.UploadPaletteCommand,
            UploadPaletteCommand_Executed, UploadPaletteCommand_CanExecute));

         commandBindings.Add(new CommandBinding(PaletteCommands.AddColorsCommand, AddColorsCommand_Executed));
         commandBindings.Add(new CommandBinding(PaletteCommands.ChangeColorCommand, ChangeColorCommand_Executed));
         commandBindings.Add(new CommandBinding(PaletteCommands.CreateColorCommand, CreateColorCommand_Executed,
            CreateColorCommand_CanExecute));
         commandBindings.Add(new CommandBinding(PaletteCommands.DeleteSelectedColorsCommand, DeleteSelectedColorsCommand_Executed,
            DeleteSelectedColorsCommand_CanExecute));
         commandBindings.Add(new CommandBinding(PaletteCommands.SelectColorCommand, SelectColor_Executed));
         commandBindings.Add(new CommandBinding(PaletteCommands.SelectColorIndexesCommand, SelectColorIndexesCommand_Executed));
         commandBindings.Add(new CommandBinding(PaletteCommands.CopyColorsCommand, CopyColorsCommand_Executed, CopyColorsCommand_CanExecute));
         // Window-level input bindings fire only when the key press reaches the window without an
         // inner element handling it first.
         inputBindings.Add(new InputBinding(PaletteCommands.CopyColorsCommand, new KeyGesture(Key.C, ModifierKeys.Control)));
         commandBindings.Add(new CommandBinding(PaletteCommands.CutColorsCommand, CutColorsCommand_Executed, CutColorsCommand_CanExecute));
         inputBindings.Add(new InputBinding(PaletteCommands.CutColorsCommand, new KeyGesture(Key.X, ModifierKeys.Control)));
         commandBindings.Add(new CommandBinding(PaletteCommands.PasteColorsCommand, PasteColorsCommand_Executed, PasteColorsCommand_CanExecute));
         inputBindings.Add(new InputBinding(PaletteCommands.PasteColorsCommand, new KeyGesture(Key.V, ModifierKeys.Control)));
         commandBindings.Add(new CommandBinding(PaletteCommands.GoToCurrentBridgedColorCommand, GoToCurrentBridgedColorCommand_Executed,
            GoToCurrentBridgedColorCommand_CanExecute));
         inputBindings.Add(new InputBinding(PaletteCommands.GoToCurrentBridgedColorCommand,
            new KeyGesture(Key.G, ModifierKeys.Control)));
         commandBindings.Add(new CommandBinding(PaletteCommands.GoToBridgedColorCommand, GoToBridgedColorCommand_Executed));
      }

      #region Export Palette Command

      private void ExportPaletteCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
         // Marking the query handled stops WPF from routing it further up, and every CanExecute
         // handler here does the same.
         e.Handled = true;
         e.CanExecute = _paletteStateTracker.HasSelectedExportablePalette;
      }

      private void ExportPaletteCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
         e.Handled = true;
         ExportPalette();
      }

      private void ExportPalette() {
         var filter = _fileImportExportOptionProvider.ExportFileFilter;
         int defaultFilterIndex = _fileImportExportOptionProvider.DefaultExportFileFilterIndex;

         // Both locals are captured by the lambda. The null check below reads them right after the
         // call, so it depends on the action having run by then, and a cancelled save dialog
         // leaves the filename null.
         int selectedFilterIndex = defaultFilterIndex;
         string selectedFilename = null;
         _browsePaletteLauncher.HideBrowseWindowsAndExecute(() => {
            var saveDialogResult = _dialogShower.ShowFileSaveDialog(Resources.PaletteCommandHandler_Export_Palette_File,
               filter,
               _paletteStateTracker.Palette.Name, defaultFilterIndex);
            if (saveDialogResult == null) {
               return;
            }
            selectedFilename = saveDialogResult.FilePath;
            selectedFilterIndex = saveDialogResult.FilterIndex;
         });
         if (selectedFilename == null)
            return;

         // The filter the user picked, not the file extension, decides the export type. With the
         // default filter kept, the type comes from DefaultExportFileFilterIndex.
         var exportFileType = _fileImportExportOptionProvider.GetExportFileTypeFromFilterIndex(selectedFilterIndex);
         var viewModel = _paletteExportViewModelFactory.Create(_paletteStateTracker.Palette, exportFileType);

         // When no UI is needed, ProceedWithExport alone decides whether the export runs.
         if (viewModel.ShouldShowUIToUser)
            _appDialogShower.ShowExportPaletteDialog(viewModel);

         // The work item reads the tracker's palette when it runs, not when the command was
         // clicked. It passes the UniqueId of the export option whose FileType matches
         // CurrentFileExportOptionType.
         if (viewModel.ProceedWithExport) {
            // queue in background thread so that Export Options dialog
            // can close even if export is long in duration
            ThreadPool.QueueUserWorkItem(
               a => _fileImporterExporter.ExportPaletteFile(_paletteStateTracker.Palette, selectedFilename,
                  viewModel.ExportSettings, viewModel.FileExportOptions.First(option => option.FileType == viewModel.CurrentFileExportOptionType).UniqueId));
         }
      }

      #endregion

      #region Export Palette Style Guide Command

      private void ExportPaletteStyleGuideCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
         e.Handled = true;
         e.CanExecute = _paletteStateTracker.HasSelectedExportablePalette;
      }

      private void ExportPaletteStyleGuideCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
         e.Handled = true;
         ExportPaletteStyleGuide();
      }

      private void ExportPaletteStyleGuide() {
         var palette = _paletteStateTracker.Palette;
         // Unlike the palette export, the options view comes first and the save dialog only after
         // the user confirms.
         var viewModel = _appDialogShower.ShowExportPaletteStyleGuideView(palette);
         if (!viewModel.ProceedWithExport)
            return;

         var saveDialogResult = _dialogShower.ShowFileSaveDialog(Resources.PaletteCommandHandler_Export_Style_Guide,
            Resources.PaletteCommandHandler_Style_Guide_File_Filter, palette.Name, 1);
         if (saveDialogResult == null)
            return;

         // The PDF library's licence check stops the export with an ApplicationException.
         try {
            viewModel.ExportStyleGuide(saveDialogResult.FilePath);
         } catch (ApplicationException exc) {
            // Only ApplicationException is turned into a message box, and any other exception type
            // from the export propagates to the caller.
            _dialogShower.ShowMessageDialog(Resources.PaletteCommandHandler_Export_Style_Guide, exc.Message, MessageBoxImage.Hand);
         }
      }

      #endregion

      #region Upload Palette Command

      private void UploadPaletteCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
         e.Handled = true;
         e.CanExecute = _paletteStateTracker.HasSelectedExportablePalette;
      }

      private void UploadPaletteCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
         e.Handled = true;

         var palette = _paletteStateTracker.Palette;
         var errorText = string.Empty;

         // Validate reports its reason through the ref string, which starts empty, and a failed
         // validation stops before any dialog is built.
         if (!_paletteUploadModel.Validate(palette, ref errorText)) {
            _dialogShower.ShowMessageDialog(Resources.PaletteUploadModel_Error_uploading_palette, errorText,
               MessageBoxImage.Hand);
            return;
         }

         // The dialog is owned by the application's main window rather than the window these
         // commands are bound to.
         var dialog = new PaletteUploadDialog {
            Owner = Application.Current.MainWindow
         };
         // Load receives the dialog itself and runs before the model becomes its DataContext.
         _paletteUploadModel.Load(palette, dialog);

         dialog.DataContext = _paletteUploadModel;

         _browsePaletteLauncher.HideBrowseWindowsAndExecute(() => dialog.ShowDialog());
      }

      #endregion

      #region Print Palette Command

      private void PrintPalette_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
         e.Handled = true;
         e.CanExecute = _paletteStateTracker.HasSelectedUserPaletteWithColors;
      }

      private void PrintPalette_Executed(object sender, ExecutedRoutedEventArgs e) {
         e.Handled = true;

         // The print session comes from the injection container, built with the current palette.
         var printSession =
            InjectionContainerHolder.GetInstanceWith<XRPrintSession, Palette>(_paletteStateTracker.Palette);
         // The directory is captured before anything changes it, so whichever path restores it
         // returns it to this value.
         var originalAppDir = Environment.CurrentDirectory;
         // This flag decides who restores the directory. Once the job is queued, the background
         // item's finally block does it; on cancel or an exception, the outer finally does.
         var isPrintQueued = false;

         try {
            var result = printSession.ShowPrintDialog();
            if (result) {
               // The profile chooser is told whether the session prints in CMYK.
               var profileChooserDialog = new ProfileChooserDialog(printSession.IsCmyk()) {
                  Owner = Application.Current.MainWindow
               };

               // ShowDialog blocks until the chooser closes, so ProceedWithPrint is final when
               // read.
               profileChooserDialog.ShowDialog();
               if (profileChooserDialog.ProceedWithPrint) {
                  // Set just before the print job is queued, so the relative profile path is
                  // resolved from the application base. The background print restores the
                  // original directory once it has run.
                  _fileUtility.SetCurrentDirectoryToAppBase();
                  var profilePath = profileChooserDialog.ProfilePath;

                  // Printing Preview hides windows every time its window location changes
                  //  Print in background so that Print Preview can move smoothly
                  ThreadPool.QueueUserWorkItem(
                     b => {
                        try {
                           printSession.Print(profilePath);
                        } catch (ApplicationException exc) {
                           // ReSharper disable once AccessToModifiedClosure
                           profileChooserDialog.Dispatcher.SafeDispatch(() => ShowPrintException(exc));
                        } finally {
                           Environment.CurrentDirectory = originalAppDir;
                        }
                     }
                     );
                  // Set only after the work item is queued, so a failure inside QueueUserWorkItem
                  // still lets the outer finally restore the directory.
                  isPrintQueued = true;
               }
            }
         } catch (ApplicationException exc) {
            ShowPrintException(exc);
         } finally {
            if (!isPrintQueued) {
               Environment.CurrentDirectory = originalAppDir;
            }
         }
      }

      /// <summary>
      /// Shows the exception's message under the print error caption and returns whatever the
      /// message dialog returns.
      /// </summary>
      private bool ShowPrintException(ApplicationException exc) {
         return _dialogShower.ShowMessageDialog(Resources.PaletteCommandHandler_Palette_print_error_caption,
            exc.Message, MessageBoxImage.Hand);
      }

      #endregion

      #region Add Colors Command

      private void AddColorsCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
         e.Handled = true;

         // A direct cast, so the command parameter must be an AddColorsEventData. The target
         // palette and insert position come from it, not from the state tracker.
         var addColorsEventData = (AddColorsEventData)e.Parameter;
         var targetPalette = addColorsEventData.TargetPalette;
         var colors = addColorsEventData.Colors;
         var addPosition = addColorsEventData.AddPosition;

         _paletteCommandHandlerLogic.AddColorsToPalette(targetPalette, colors, addPosition);

         // Forces WPF to re-run every CanExecute handler so states such as print, copy and delete
         // reflect the palette's new colors.
         CommandManager.InvalidateRequerySuggested();
      }

      #endregion

      #region Change Color Command

      private void ChangeColorCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
         e.Handled = true;

         // With `as`, any parameter that is not a Color becomes null before it is handed to the
         // view model.
         var changedColor = e.Parameter as Color;
         var palette = _paletteStateTracker.Palette;

         // The using block keeps the view model alive through the dialog and the follow-up
         // updates, and disposes it afterwards.
         using (var viewModel = InjectionContainerHolder.GetInstanceWith<IEditColorViewModel, Palette>(palette)) {
            viewModel.EditedColor = changedColor;
            _browsePaletteLauncher.HideBrowseWindowsAndExecute(() => _appDialogShower.ShowEditColorDialog(viewModel));

            if (viewModel.SaveColorChanges) {
               // Browse windows built from the edited color are closed before listeners are told
               // the color changed and the modified date moves.
               _browsePaletteLauncher.CloseAllWindowsBasedOnColors(new List<Color> { changedColor });
               palette.NotifyColorChanged();
               palette.UpdateModifiedDate();
            }
         }
      }

      #endregion

      #region Create Color Command

      private void CreateColorCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
         e.Handled = true;
         e.CanExecute = _paletteStateTracker.CanAddColorsToSelectedPalette;
      }

      private void CreateColorCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
         e.Handled = true;

         var palette = _paletteStateTracker.Palette;

         // A view model with no EditedColor set opens the dialog to create a new color rather than
         // edit one.
         using (var viewModel = InjectionContainerHolder.GetInstanceWith<IEditColorViewModel, Palette>(palette)) {
            _browsePaletteLauncher.HideBrowseWindowsAndExecute(() => _appDialogShower.ShowEditColorDialog(viewModel));

            // ReSharper disable once AccessToDisposedClosure
            if (viewModel.SaveColorChanges) {
               // A saved new color is appended at the end of the palette's color list.
               palette.Colors.Add(viewModel.EditedColor);
               palette.UpdateModifiedDate();
            }
         }
      }

      #endregion

      #region Delete Selected Colors Command

      private void DeleteSelectedColorsCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
         e.Handled = true;
         // Deleting needs both a palette whose colors may be edited and at least one selected
         // index. Cut reuses this same check.
         var canExecute = _paletteStateTracker.HasSelectedPaletteWithEditableColors && HasSelectedColorIndexes;
         e.CanExecute = canExecute;
      }

      private bool HasSelectedColorIndexes {
         get { return _paletteStateTracker.SelectedColorIndexes.Count > 0; }
      }

      private void DeleteSelectedColorsCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
         e.Handled = true;

         var palette = _paletteStateTracker.Palette;
         // ToList takes a snapshot of the selection before deletion, so the logic object works on
         // indexes that later selection changes cannot alter.
         var indexes = _paletteStateTracker.SelectedColorIndexes.ToList();

         _paletteCommandHandlerLogic.DeleteColorsAtIndexes(palette, indexes);
      }

      #endregion

      #region Select Color Command

      private void SelectColor_Executed(object sender, ExecutedRoutedEventArgs e) {
         e.Handled = true;

         var selectedColor = e.Parameter as Color;
         _paletteCommandHandlerLogic.SelectColor(selectedColor);
      }

      private void SelectColorIndexesCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
         e.Handled = true;

         // The parameter replaces the selection completely: the old indexes are cleared first,
         // then the new ones are added in the order given.
         var indexes = e.Parameter as List<int>;
         _paletteStateTracker.SelectedColorIndexes.Clear();
         _paletteStateTracker.SelectedColorIndexes.AddRange(indexes);
      }

      #endregion

      #region Copy Colors Command

      private void CopyColorsCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
         e.Handled = true;
         // Only a selection is required here. Execute then picks the palette, falling back to the
         // top-level palette when none is selected.
         e.CanExecute = HasSelectedColorIndexes;
      }

      private void CopyColorsCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
         e.Handled = true;

         var indexes = _paletteStateTracker.SelectedColorIndexes.ToList();
         var palette = _paletteStateTracker.Palette;
         // Example: with no selected palette but top-level palette items present, the indexes are
         // read against the top-level palette. With neither, nothing is copied.
         if (palette == null && _itemStateTracker.HasTopLevelPaletteItems) {
            palette = _itemStateTracker.TopLevelPalette;
         }

         if (palette == null) 
         {
            return;
         }

         _paletteCommandHandlerLogic.CopyColorsAtIndexes(palette, indexes);
      }

      #endregion

      #region Cut Colors Command

      private void CutColorsCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
         // Cut is enabled only where delete is, since it ends by deleting the same colors.
         DeleteSelectedColorsCommand_CanExecute(sender, e);
      }

      private void CutColorsCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
         // Copy runs first so the colors reach the clipboard before the delete removes them, and
         // both calls read the same selected indexes.
         CopyColorsCommand_Executed(sender, e);
         DeleteSelectedColorsCommand_Executed(sender, e);
      }

      #endregion

      #region Paste Colors Command

      private void PasteColorsCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
         e.Handled = true;
         // Paste needs clipboard data of type Color[] and a selected palette that accepts new
         // colors. With either missing, Ctrl+V stays disabled.
         var isColorCopied = _clipboardUtility.HasClipboardDataOfType<Color[]>();
         e.CanExecute = _paletteStateTracker.CanAddColorsToSelectedPalette && isColorCopied;
      }

      private void PasteColorsCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
         e.Handled = true;

         var palette = _paletteStateTracker.Palette;

         _paletteCommandHandlerLogic.PasteColors(palette);

         // Requeries command states after pasting, as the add-colors handler does after inserting.
         CommandManager.InvalidateRequerySuggested();
      }

      #endregion

      #region Go To Current Bridged Color Command

      private void GoToCurrentBridgedColorCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
         e.Handled = true;
         // The && chain short-circuits, so Color is read only when a color is selected, and
         // BridgedColor only when it exists. Ctrl+G is disabled unless the bridged color also has
         // color conditions.
         e.CanExecute = _paletteStateTracker.HasSelectedColor &&
                        _paletteStateTracker.Color.HasBridgedColor &&
                        _paletteStateTracker.Color.BridgedColor.HasColorConditions;
      }

      private void GoToCurrentBridgedColorCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
         e.Handled = true;
         GoToBridgedColor(_paletteStateTracker.Color);
      }

      #endregion

      #region Go To Bridged Color Command

      /// <summary>
      /// A direct cast, so the parameter must be a Color that carries a bridged color.
      /// </summary>
      private void GoToBridgedColorCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
         var color = (Color)e.Parameter;
         GoToBridgedColor(color);
      }

      private void GoToBridgedColor(Color color) {
         // The bridged color's ColorConditions object is cast to a Palette. The position of the
         // bridged color in that palette's colors becomes the palette's initial selection.
         var colorConditionsPalette = (Palette)color.BridgedColor.ColorConditions;
         colorConditionsPalette.InitialSelectionIndex =
            colorConditionsPalette.Colors.IndexOf(color.BridgedColor);

         // The select-palette command is raised with the bound window as its target, so routing
         // starts at that window and any handler in the chain up from it can open the palette.
         PaletteCommands.SelectPaletteCommand.Execute(colorConditionsPalette, _targetWindow);
      }

      #endregion
   }
}
