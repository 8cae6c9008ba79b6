/*
 * Base view model for a wizard shown in a popup, driven by a wizard controller that is built
 * around the first page. IsWizardActive is the central state. Focus loss, the UI becoming hidden
 * or disabled, another view model's popup in the same model context, a modal dialog, a quit
 * request and the controller's done event all switch it off through OnWizardDone. For pages that
 * close on focus loss, activation announces this popup and restarts the controller at its first
 * page, while deactivation cancels the controller. Other pages merely pause across focus loss and
 * resume when focus returns. Page changes refresh every binding and the can-execute state of both
 * commands.
 */
using System.Windows.Input;
using WelroLio.Core.Config;
using WelroLio.Core.Events;
using WelroLio.Core.Models;
using WelroLio.UI.Core;
using WelroLio.UI.Models;

namespace WelroLio.UI.Wizard
{
    public abstract class WizardControllerViewModelBase<TViewType> : PaletteSelectionTrackingViewModelBase<TViewType>, IWizardControllerViewModel

        where TViewType : IWizardControlBase
    {
        protected readonly IEventAggregatorWrapper _eventAggregator;
        private readonly ICommandHandler _commandHandler;

        private readonly IWizardController _wizardController;

        protected WizardControllerViewModelBase(TViewType wizardControlView, IWizardPageViewModelBase firstPageViewModel, IModelContextListModel modelContextListModel, IEventAggregatorWrapper eventAggregator, ICommandHandler commandHandler, IInjectionContainer injectionContainer) : base(wizardControlView, modelContextListModel)
        {
            _eventAggregator = eventAggregator;
            _commandHandler = commandHandler;

            // The container must be an IInjectionContainerImplementation; the first page is passed
            // as the constructor argument of the controller it resolves.
            _wizardController = ((IInjectionContainerImplementation)injectionContainer).GetInstance<IWizardController, IWizardPage>((IWizardPage)firstPageViewModel);
            RegisterListeners();
        }

        /// <summary>
        /// Controller events are detached before base disposal so that the controller no longer
        /// calls back into this instance.
        /// </summary>
        protected override void OnDispose()
        {
            _wizardController.WizardPageChanged -= OnWizardPageChanged;
            _wizardController.WizardDone -= OnWizardDone;
            base.OnDispose();
        }

        private void RegisterListeners()
        {
            _eventAggregator.Subscribe<AppFocusChangedEventPayload>(OnAppFocusChanged);
            _eventAggregator.Subscribe<ViewModelShowingPopupEventPayload>(OnViewModelShowingPopup);
            // Modal dialogs and quit requests close the wizard whatever their payload holds.
            _eventAggregator.Subscribe<ShowingModalDialogEventPayload>(e => OnWizardDone());
            _eventAggregator.Subscribe<AppQuitRequestedEventPayload>(e => OnWizardDone());

            _wizardController.WizardPageChanged += OnWizardPageChanged;
            _wizardController.WizardDone += OnWizardDone;
        }

        /// <summary>
        /// When the current page closes on focus loss, losing focus ends the wizard and regaining
        /// focus does nothing. Otherwise, losing focus while active sets the pause flag and
        /// deactivates, and regaining focus reactivates only if that flag is set. A wizard closed
        /// some other way therefore stays closed.
        /// </summary>
        private void OnAppFocusChanged(AppFocusChangedEventPayload e)
        {
            if (!e.IsFocused)
            {
                if (_wizardController.CurrentPage.ShouldCloseOnFocusLost)
                {
                    OnWizardDone();
                    return;
                }
            }

            if (!_wizardController.CurrentPage.ShouldCloseOnFocusLost)
            {
                // If the current wizard page should not be closed upon losing focus, base the wizard activity on the focus state.
                if (!e.IsFocused)
                {
                    if (_isWizardActive)
                    {
                        _isInactiveForFocusLoss = true;
                        IsWizardActive = false;
                    }
                }
                else if (_isInactiveForFocusLoss)
                {
                    _isInactiveForFocusLoss = false;
                    IsWizardActive = true;
                }
            }
        }

        protected override void OnIsUIVisibleChanged()
        {
            if (!IsUIVisible)
            {
                OnWizardDone();
            }
        }

        protected override void OnIsUIEnabledChanged()
        {
            if (!IsUIEnabled)
            {
                OnWizardDone();
            }
        }

        /// <summary>
        /// The ViewModel != this check ignores this instance's own announcement, which
        /// CloseOrResetWizard publishes on activation.
        /// </summary>
        private void OnViewModelShowingPopup(ViewModelShowingPopupEventPayload e)
        {
            // Relinquish the wizard whenever anything else tries to occupy the space.
            if (e.ModelContext == ModelContext && e.ViewModel != this)
            {
                OnWizardDone();
            }
        }

        /// <summary>
        /// All public properties read straight through to the controller, so every one is
        /// re-raised.
        /// </summary>
        private void OnWizardPageChanged()
        {
            NotifyAllPublicPropertiesChanged();
            _commandHandler.RaiseCanExecuteChanged(GoToPreviousPageCommand);
            _commandHandler.RaiseCanExecuteChanged(DoTopActionCommand);
        }

        /// <summary>
        /// The pause flag is cleared so that a later focus return does not reopen a wizard that was
        /// deliberately closed.
        /// </summary>
        protected void OnWizardDone()
        {
            _isInactiveForFocusLoss = false;
            IsWizardActive = false;
        }

        public bool IsPreviousButtonVisible
        {
            get { return _wizardController.HasPreviousPage; }
        }

        public string PreviousButtonText
        {
            get { return _wizardController.PreviousPageName; }
        }

        private ICommand _goToPreviousPageCommand;

        public ICommand GoToPreviousPageCommand {
            get {
                return _goToPreviousPageCommand ?? (_goToPreviousPageCommand = _commandHandler.CreateCommand(GoToPreviousPage, CanGoToPreviousPage));
            }
        }

        private bool CanGoToPreviousPage(object arg)
        {
            return _wizardController.IsPreviousPageAvailable;
        }

        private void GoToPreviousPage(object arg)
        {
            // After the move, all properties are re-raised so the title, view and buttons reflect
            // the new page.
            _wizardController.GoToPreviousPage(arg);
            NotifyAllPublicPropertiesChanged();
        }

        private bool _isWizardActive;

        private bool _isInactiveForFocusLoss;

        public bool IsWizardActive
        {
            get { return _isWizardActive; }
            set
            {
                // Without this guard, repeated assignments would republish the popup event and
                // restart or cancel the wizard again.
                if (_isWizardActive == value)
                {
                    return;
                }
                _isWizardActive = value;
                NotifyPropertyChanged("IsWizardActive");
                // Order: the bound property is notified first, then the subclass hook runs, then
                // the controller is reset or cancelled.
                OnIsWizardActiveChanged();
                CloseOrResetWizard();
            }
        }

        /// <summary>
        /// For pages that stay open across focus loss, activation changes leave the controller on
        /// its current page, so a paused wizard resumes where it was.
        /// </summary>
        private void CloseOrResetWizard()
        {
            if (!_wizardController.CurrentPage.ShouldCloseOnFocusLost) {
                return;
            }

            if (_isWizardActive)
            {
                // The announcement goes out before the wizard returns to its first page, so other
                // view models in the same context release their popups.
                _eventAggregator.Publish(new ViewModelShowingPopupEventPayload(ModelContext, this));
                _wizardController.GoToFirstPage();
            }
            else
            {
                _wizardController.CancelWizard();
            }
        }

        protected virtual void OnIsWizardActiveChanged()
        {
        }


        public string CurrentTitle
        {
            get { return _wizardController.CurrentPageName; }
        }

        public IFrameworkElement CurrentView
        {
            get { return _wizardController.CurrentPageView; }
        }

        public bool IsTopActionButtonVisible
        {
            get { return _wizardController.HasTopAction; }
        }

        public string TopActionButtonText
        {
            get { return _wizardController.TopActionName; }
        }

        private ICommand _doTopActionCommand;

        public ICommand DoTopActionCommand {
            get {
                return _doTopActionCommand ?? (_doTopActionCommand = _commandHandler.CreateCommand(DoTopAction, CanDoTopAction));
            }
        }

        private bool CanDoTopAction(object arg)
        {
            return _wizardController.IsTopActionAvailable;
        }

        private void DoTopAction(object arg)
        {
            _wizardController.DoTopAction();
        }

        /// <summary>
        /// Escape may trigger the top action only when the current page can be the final one.
        /// </summary>
        public bool CanUseEscKeyForTopAction
        {
            get { return _wizardController.CanCurrentPageBeFinal; }
        }
    }
}
