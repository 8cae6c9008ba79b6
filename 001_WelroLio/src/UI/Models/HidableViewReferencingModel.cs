using System;
using System.Windows;
using WelroLio.Core.Events;
using WelroLio.Core.Models;
using WelroLio.Core.Utility;
using WelroLio.UI.Core;
using WelroLio.UI.Views;

namespace WelroLio.UI.Models
{
  /// <summary>
  /// ViewModel for non-modal windows containing child windows of type IModelReferencingHidableWindow.
  /// </summary>
  public abstract class HidableViewReferencingModel<TViewType> : ViewReferencingModel<TViewType>, IHidableViewReferencingModel
    where TViewType : IModelReferencingHidableWindow
  {
    public event Action IsViewVisibleChanged;
    protected readonly IDelegateHelper _delegateHelper;
    protected readonly IDispatcherWrapper _dispatcherWrapper;
    
    /// <summary>
    /// Constructor for HidableViewReferencingModel.
    /// </summary>
    /// <param name="view">Referenced window.</param>
    /// <param name="delegateHelper">Delegate helper.</param>
    /// <param name="appDialogShower">Dialog shower.</param>
    /// <param name="dispatcherWrapper">Dispatcher wrapper.</param>
    /// <param name="eventAggregator">Event aggregator.</param>
    protected HidableViewReferencingModel(IModelReferencingView view, IDelegateHelper delegateHelper, IAppDialogShower appDialogShower, 
      IDispatcherWrapper dispatcherWrapper, IEventAggregatorWrapper eventAggregator) : base(view)
    {
      _delegateHelper = delegateHelper;
      _dispatcherWrapper = dispatcherWrapper;
      // Icon and owner are set in the base-constructed view before any listener is registered.
      appDialogShower.SetWindowIconAndOwner(View);
      RegisterListeners(eventAggregator);
    }

    /// <summary>
    /// Registers event listeners.
    /// </summary>
    /// <param name="eventAggregator">Event aggregator.</param>
    private void RegisterListeners(IEventAggregatorWrapper eventAggregator)
    {
      eventAggregator.Subscribe<AppQuitRequestedEventPayload>(OnAppQuitRequested);
      // Hiding raises the change event through the view's Hidden event; showing raises it directly
      // in the setter.
      View.Hidden += FireIsViewVisibleChanged;
    }

    /// <summary>
    /// Handler function for app quit requests.
    /// </summary>
    /// <param name="e">Event payload.</param>
    private void OnAppQuitRequested(AppQuitRequestedEventPayload e)
    {
      // Runs through the dispatcher because the quit request may arrive off the UI thread, and the
      // view can only be hidden there.
      _dispatcherWrapper.SafeDispatch(
        delegate              // lambda closure needed to force hide
        {
          if (IsViewVisible)
            IsViewVisible = false;
        });
    }

    // Fires the view visibility change event.
    private void FireIsViewVisibleChanged()
    {
      _delegateHelper.Invoke(IsViewVisibleChanged);
    }

    /// Returns or sets the visibility of the view.
    public bool IsViewVisible
    {
      get { return View.IsVisible; }
      set
      {
        // Show fires the change event itself, while Hide relies on the view's Hidden event, so
        // each change is reported once.
        if (value)
        {
          View.Show();
          FireIsViewVisibleChanged();
        }          
        else
          View.Hide();
      }
    }
    
  }
}
