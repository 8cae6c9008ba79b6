using System;
using System.ComponentModel;
using System.Windows;
using WelroLio.Core;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;
using WelroLio.Core.UI;
using WelroLio.UI.Dialogs;
using WelroLio.Core.Events;
using WelroLio.Properties;
using WelroLio.UI.Models;
using WelroLio.UI.Views;

namespace WelroLio.UI.Core
{
  /// <summary>
  /// Event payload that warns the subscriber that a modal dialog is about to be shown in code (not to be confused with a dialog shown in XAML http://msdn.microsoft.com/en-us/library/system.windows.window.showdialog.aspx)
  /// This makes the dialog framemodal, which can be useful in telling the app that, for example, the user is in the middle of a user action that needs to prevent other things from happening.
  /// </summary>
  [IsImmutable]
  public class ShowingModalDialogEventPayload
  {
  }
  /// <summary>
  /// A service for showing dialogs modally or non-modally.
  /// </summary>
  public abstract class DialogShowerBase
  {
    /// <summary>
    /// Every window is built and shown through this dispatcher, because WPF windows must be created
    /// on the UI thread.
    /// </summary>
    protected readonly IDispatcherWrapper _dispatcherWrapper;
    private readonly IEventAggregatorWrapper _eventAggregator;

    /// <summary>
    /// Initializes a new instance of the <see cref="DialogShowerBase"/> class.
    /// </summary>
    /// <param name="dispatcherWrapper">The dispatcher wrapper.</param>
    /// <param name="eventAggregator">The event aggregator.</param>
    protected DialogShowerBase(IDispatcherWrapper dispatcherWrapper, IEventAggregatorWrapper eventAggregator)
    {
      _dispatcherWrapper = dispatcherWrapper;
      _eventAggregator = eventAggregator;
    }

    /// <summary>
    /// Returns null when there is no current application or no main window yet, and callers then
    /// leave the owner unset.
    /// </summary>
    protected Window GetNewWindowOwner()
    {
      // we don't want to bother trying to wrap an app base class such that we can unit test whether the main window is set.
      return _dispatcherWrapper.SafeDispatch(() => Application.Current?.MainWindow);
    }

    /// <summary>
    /// Published right before each modal ShowDialog so subscribers can treat the app as busy while
    /// the dialog is open.
    /// </summary>
    protected void FireShowingModalDialogEvent()
    {
      _eventAggregator.Publish<ShowingModalDialogEventPayload>();
    }
  }

  /// <summary>
  /// A service for showing dialogs and windows either as dialog or non-dialog.
  /// </summary>
  [InjectedSingleton]
  public class AppDialogShower : DialogShowerBase, IAppDialogShower
  {
    private readonly IInjectionContainer _injectionContainer;
    private readonly IAppLevelModel _appLevelModel;

    /// <summary>
    /// Initializes a new instance of the <see cref="AppDialogShower"/> class.
    /// </summary>
    /// <param name="injectionContainer">The injection container.</param>
    /// <param name="dispatcherWrapper">The dispatcher wrapper.</param>
    public AppDialogShower(IDispatcherWrapper dispatcherWrapper, IEventAggregatorWrapper eventAggregator, IInjectionContainer injectionContainer, IAppLevelModel appLevelModel)
      : base(dispatcherWrapper, eventAggregator)
    {
      _injectionContainer = injectionContainer;
      _appLevelModel = appLevelModel;
    }

    /// <summary>
    /// Creates and show a non-modal view (aka window)
    /// </summary>
    /// <typeparam name="T">An IWindow view</typeparam>
    /// <param name="modelInitAction">An action that perform initialization operations on the IWindow model.</param>
    public void CreateAndShowViewFor<T>(Action<T> modelInitAction = null) where T : IViewReferencingModel
    {
      CreateAndShowViewFor(modelInitAction, false);
    }

    /// <summary>
    /// Creates and shows a modal dialog.
    /// </summary>
    /// <typeparam name="T">The dialog window model.</typeparam>
    /// <param name="modelInitAction">An action that perform initialization operations on the IWindow model.</param>
    /// <returns>The dialog result.</returns>
    public bool? CreateAndShowDialogFor<T>(Action<T> modelInitAction = null) where T : IViewReferencingModel
    {
      return CreateAndShowViewFor(modelInitAction, true /* show as dialog */);
    }

    /// <summary>
    /// Non-modal views always return true. Modal views return ShowDialog's result, with failures
    /// turned into a bool instead of thrown out.
    /// </summary>
    private bool? CreateAndShowViewFor<T>(Action<T> modelInitAction, bool showAsDialog) where T : IViewReferencingModel
    {
      return _dispatcherWrapper.SafeDispatch(() =>
                              {
                                var viewModel = _injectionContainer.GetInstance<T>();
                                // The view comes from the resolved model, so T must resolve to a
                                // model whose view is an IWindow.
                                var view = viewModel.GetViewWindow();

                                if (view == null)
                                  throw new ArgumentException("The specified model's view must be an IWindow.");

                                // The owner and icon are set before the init action runs, so the
                                // action can still override them.
                                SetWindowIconAndOwner(view);

                                if (modelInitAction != null)
                                  modelInitAction(viewModel);

                                if (!showAsDialog)
                                {
                                  view.Show();
                                  return true;
                                }

                                // ReSharper disable once UnusedVariable (the reason for the app crash is unknown.  Perhaps a hint is in http://stackoverflow.com/questions/8038436/application-crashs-when-debug-in-visual-studio)
                                var windowHandle = new System.Windows.Interop.WindowInteropHelper(view as Window).EnsureHandle();
                                FireShowingModalDialogEvent();

                                try
                                {
                                  // The modal event fires before this call because ShowDialog
                                  // blocks until the window closes.
                                  return view.ShowDialog();
                                }
                                catch (Win32Exception ex)
                                {
                                  // A native error code of zero is treated as success.
                                  return ex.NativeErrorCode == 0;
                                } catch (Exception ex)
                                {
                                  // Any other failure is logged and reported as false, the same as
                                  // a cancel, so callers never see the exception.
                                  log4net.LogManager.GetLogger(typeof(AppDialogShower)).Error("Showing a dialog failed.", ex);
                                  return false;
                                }
                              });
    }

    /// <summary>
    /// The owner is only set when the main window is loaded and the view has none yet, so an
    /// existing owner chain is kept. The icon is only filled in when the view has none.
    /// </summary>
    public void SetWindowIconAndOwner(IWindow view)
    {
      var ownerWindow = GetNewWindowOwner();
      if (ownerWindow == null)
        return;

      if (ownerWindow.IsLoaded && view.Owner == null)
        view.Owner = ownerWindow;

      if (view.Icon == null)
        view.Icon = ownerWindow.Icon;
    }

    public void ShowAboutDialog()
    {
      // ReSharper disable once RedundantTypeArgumentsOfMethod
      CreateAndShowDialogFor<IAboutBoxViewModel>();
    }

    /// <summary>
    /// The text entered by the user comes back through text. The do-not-show-again state is ignored
    /// here.
    /// </summary>
    public bool? ShowInputDialog(string caption, string prompt, string defaultText, out string text)
    {
      bool isDoNotShowAgain;
      return ShowPromptDialog(caption, prompt, Resources.PromptDialog_DefaultInputButton1Text, Resources.PromptDialog_DefaultInputButton2Text, true, defaultText, out text, false, out isDoNotShowAgain);
    }

    public bool? ShowPromptDialog(string caption, string prompt, string button1Text, string button2Text, bool button2ShouldBeDefault = false)
    {
      string unused;
      bool unused1;
      return ShowPromptDialog(caption, prompt, button1Text, button2Text, false, null, out unused, false, out unused1, false, null, button2ShouldBeDefault);
    }

    public bool? ShowDoNotRemindMeDialog(string caption, string prompt, bool allowToCancel, string checkBoxText, bool isCheckBoxChecked, out bool isDoNotShowAgainOptionSelected, Window ownerWindow = null)
    {
      // Without cancel, button 1 is hidden and button 2 becomes the only button, showing the first
      // default caption.
      return ShowPromptDialog(caption, prompt, allowToCancel ? Resources.PromptDialog_DefaultInputButton1Text : null, allowToCancel ? Resources.PromptDialog_DefaultInputButton2Text : Resources.PromptDialog_DefaultInputButton1Text, false, null, out var unused, true,
        out isDoNotShowAgainOptionSelected, !allowToCancel, ownerWindow, false, checkBoxText, isCheckBoxChecked);
    }

    public bool? ShowImportingImagesDialog(IItemImporter itemImporter)
    {
      // The dialog is resolved from the container with the importer supplied as its
      // constructor argument.
      var dialog = _injectionContainer.GetInstance<ImportProgressDialog, IItemImporter>(itemImporter);
      dialog.Owner = GetNewWindowOwner();
      return dialog.ShowDialog();
    }

    public void ShowEditColorDialog(IEditColorViewModel editColorViewModel)
    {
      var dialog = new EditColorDialog(editColorViewModel)
      {
        Owner = GetNewWindowOwner()
      };
      dialog.ShowDialog();
    }

    public INewPaletteSettings ShowNewPaletteDialog(string containerFullPath, string rootContainerPath, bool allowEditingPaletteName, string defaultPaletteName)
    {
      var model = _injectionContainer.GetInstance<NewPaletteModel>();
      model.RootContainerPath = rootContainerPath;
      model.ContainerFullPath = containerFullPath;
      model.AllowEditingPaletteName = allowEditingPaletteName;
      if (!string.IsNullOrEmpty(defaultPaletteName))
        model.PaletteName = defaultPaletteName;
      var dialog = new NewPaletteDialog
      {
        Owner = GetNewWindowOwner(),
        DataContext = model
      };
      dialog.ShowDialog();
      // True only when DialogResult is explicitly true; both false and null (closed) return
      // null.
      return (dialog.DialogResult.GetValueOrDefault() && dialog.DialogResult.HasValue) ? model : null;
    }

    public void ShowExportPaletteDialog(IPaletteExportViewModel paletteExportViewModel)
    {
      var dialog = _injectionContainer.GetInstance<PaletteExportDialog, IPaletteExportViewModel>(paletteExportViewModel);
      dialog.Owner = GetNewWindowOwner();
      dialog.ShowDialog();
    }

    public IPaletteExportStyleGuideViewModel ShowExportPaletteStyleGuideView(Palette palette)
    {
      var view = _injectionContainer.GetInstance<IPaletteExportStyleGuideView>();
      view.Owner = GetNewWindowOwner();
      var vm = ViewInjector.GetTypedDataContext<IPaletteExportStyleGuideViewModel>(view);
      vm.Palette = palette;
      view.ShowDialog();
      return vm;
    }

    public bool ShowEditDeltaEToleranceDialog(Window ownerWindow, DeltaETolerance deltaETolerance)
    {
      var dialog = new EditDeltaEToleranceDialog
      {
        DataContext = deltaETolerance,
        Owner = ownerWindow
      };
      // ShowDialog returns DialogResult, so this is true only when the result is explicitly
      // true.
      return dialog.ShowDialog().GetValueOrDefault() && dialog.DialogResult.Value;
    }

    public void ShowErrorDialog(Window window, Exception ex)
    {
      var errorDialog = new ErrorDialog();
      // Setting the owner can throw, for example when the window is closed or was never
      // shown, so a failure is ignored and the dialog is shown without an owner.
      if (window != null)
      {
        try
        {
          errorDialog.Owner = window;
        }
        catch
        {
        }
      }
      errorDialog.ShowDialog(ex);
    }

    /// <summary>
    /// The result and outputs are read on the UI thread inside the dispatch, then copied out after
    /// it returns.
    /// </summary>
    private bool? ShowPromptDialog(string caption,
                                   string prompt,
                                   string button1Text,
                                   string button2Text,
                                   bool isInputTextVisible,
                                   string defaultText,
                                   out string text,
                                   bool isDoNotShowAgainOptionVisible,
                                   out bool isDoNotShowAgainOptionSelected,
                                   bool shouldHideButton1 = false,
                                   Window ownerWindow = null,
                                   bool button2ShouldBeDefault = false,
                                   string checkBoxText = null,
                                   bool isCheckBoxChecked = false)
    {
      bool? dialogResult = null;
      string dialogText = null;
      // these copy vars are required to be able to update the out variable's value through a closure.
      var isDoNotShowAgainOptionSelectedTemp = false;
      _dispatcherWrapper.SafeDispatch(() =>
                               {

                                 var dialog = new PromptDialog
                                              {
                                                Title = caption,
                                                PromptImage = _appLevelModel.AppLogo,
                                                Prompt = prompt,
                                                IsInputTextVisible = isInputTextVisible,
                                                Text = defaultText,
                                                IsDoNotShowAgainOptionVisible = isDoNotShowAgainOptionVisible,
                                                CheckBoxText = checkBoxText ?? Resources.PromptDialog_DefaultCheckBoxText,
                                                IsCheckBoxChecked = isCheckBoxChecked
                                              };

                                 // A null caption keeps the dialog's own default text for that
                                 // button.
                                 if (button1Text != null)
                                   dialog.Button1Text = button1Text;
                                 if (button2Text != null)
                                   dialog.Button2Text = button2Text;

                                 // When button 1 is hidden, button 2 must become the default, or
                                 // Enter would trigger a hidden button.
                                 if (shouldHideButton1)
                                 {
                                   dialog.IsButton1Visible = false;
                                   dialog._button2.IsDefault = true;
                                 }

                                 if (button2ShouldBeDefault)
                                 {
                                   dialog._button1.IsDefault = false;
                                   dialog._button2.IsDefault = true;
                                 }

                                 SetWindowIconAndOwner(dialog);

                                 // we don't want just any view to be able to set its owner window (that's why SetWindowIconAndOwner doesnt set the owner automatically)
                                 // we only take a specified owner if its an IDialog (which we can guarantee an app dev will be using), such that we don't break the chain of the current dialog's owner window.
                                 if (ownerWindow != null)
                                   dialog.Owner = ownerWindow;

                                 FireShowingModalDialogEvent();
                                 dialog.ShowDialog();
                                 // CancellableDialogResult is used, not ShowDialog's return, so a
                                 // cancelled prompt can come back as null.
                                 dialogResult = dialog.CancellableDialogResult;
                                 dialogText = dialog.Text;
                                 // we need to use the Temp variable because the closure would not be able to update the parent's method variable itself, throwing a compilation error.
                                 isDoNotShowAgainOptionSelectedTemp = dialog.IsDoNotShowAgainOptionSelected;
                               });
      text = dialogText;
      isDoNotShowAgainOptionSelected = isDoNotShowAgainOptionSelectedTemp;
      return dialogResult;
    }
  }
}
