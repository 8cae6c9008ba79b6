#region Using statements

using System;
using System.Collections.Generic;
using WelroLio.Core.Utility;
using WelroLio.Properties;
using WelroLio.UI.Core;

#endregion

namespace WelroLio.UI.Wizard
{
    #region Class

    /// <summary>
    /// Controls the navigation of a multi-page wizard.
    /// </summary>
    /// <remarks>
    /// This controller takes advantage of the fact that controls can be instantiated as instance variables on the owner.
    /// This means that if the user opts to back up to an earlier page or view and perform additional work on it, the
    /// controls on the earlier page remain as-is, in whatever contents they were. As a result, the wizard pages need
    /// not fetch data nor initialize their controls upon navigation into them. Wizard pages which need to reset or modify
    /// their controls during each entry into the page will need to take steps to accomplish this, such as hooking the
    /// <see cref="IWizardController.WizardPageChanged" /> event and modify its controls based on corresponding ViewModel
    /// properties.
    /// </remarks>
    public class WizardController : IWizardController
    {
        #region Constants and statics

        #endregion

        #region Fields

        /// <summary>
        /// The pages act as a stack: the last entry is always the current page, and
        /// _currentPageIndex points at it.
        /// </summary>
        private readonly IDelegateHelper _delegateHelper;
        private readonly ILogger _logger;
        private readonly IList<IWizardPage> _wizardPages;

        /// <summary>
        /// This cache backs HasPreviousPage and PreviousPageName. It must be refreshed through
        /// SetPreviousPage after every index change.
        /// </summary>
        private IWizardPage _previousPage;
        /// <summary>
        /// This stays at -1 only until the constructor pushes the first page. CurrentPage indexes
        /// the list directly and fails before that push.
        /// </summary>
        private int _currentPageIndex = -1;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="WizardController" /> class.
        /// </summary>
        /// <param name="delegateHelper">Helps marshal calls to the UI thread.</param>
        /// <param name="logger">Logger.</param>
        /// <param name="firstPage">The first page of this wizard. This should be a fully-formed page.</param>
        public WizardController(IDelegateHelper delegateHelper, ILogger logger, IWizardPage firstPage)
        {
            _delegateHelper = delegateHelper;
            _logger = logger;

            _wizardPages = new List<IWizardPage>();
            // The first page is activated with a null sender, because SetPreviousPage yields null
            // when one page exists.
            PushPage(firstPage, null);
        }

        #endregion

        #region Private and internal methods

        private void OnNextPageRequested(IWizardPage senderPage, IWizardPage nextPage, object userData)
        {
            // Popped pages are unhooked, so only the page on top of the stack should reach this
            // handler.
            if (senderPage != CurrentPage)
            {
                throw new ApplicationException("Should not receive requests for navigation from a non-current page.");
            }

            // A null next page ends the wizard only when the current page may be final. The page
            // stays on the stack and is not left here.
            if (nextPage == null && CurrentPage.CanBeFinalPage)
            {
                // WizardDone is queued through the delegate helper, so listeners run after this
                // handler returns.
                _delegateHelper.BeginInvoke(WizardDone);
                return;
            }

            PushPage(nextPage, userData);
        }

        private void PushPage(IWizardPage page, object userData)
        {
            // The order matters: add, point the index at the new last entry, hook events, and
            // cache the previous page before activation. The page then receives the page beneath
            // it as sender.
            _wizardPages.Add(page);
            _currentPageIndex = _wizardPages.Count - 1;

            page.PreviousPageRequested += OnPreviousPageRequested;
            page.NextPageRequested += OnNextPageRequested;
            page.FirstPageRequested += OnFirstPageRequested;

            SetPreviousPage();
            ActivateCurrentPage(_previousPage, userData);
        }

        private void OnPreviousPageRequested(IWizardPage senderPage, object userData)
        {
            if (senderPage != CurrentPage)
            {
                throw new ApplicationException("Should not receive requests for navigation from a non-current page.");
            }

            // False here, because the requesting page has already left itself before raising the
            // request.
            GoToPreviousPage(userData, false);
        }

        private void OnFirstPageRequested(IWizardPage senderPage)
        {
            if (senderPage != CurrentPage)
            {
                throw new ApplicationException("Should not receive requests for navigation from a non-current page.");
            }

            // Each pop reactivates the page beneath it. Intermediate pages therefore get an
            // activation, and one WizardPageChanged is queued per step.
            while (HasPreviousPage)
            {
                // Leaving the current page was accomplished when the signal was received, but we still need to leave
                // all the other pages to do any cleanup, e.g. de-hooking events.
                PopPage(null, false, false);
            }
        }

        private void ActivateCurrentPage(IWizardPage senderPage, object userData)
        {
            _logger.DebugFormat("Activating wizard page {0} ({1}) with user data [{2}]",
                                CurrentPage.GetType().Name,
                                CurrentPageName,
                                userData);

            CurrentPage.ActivatePage(senderPage, userData);
            // Queued rather than raised inline, so listeners see the change after ActivatePage has
            // finished.
            _delegateHelper.BeginInvoke(WizardPageChanged);
        }

        private void SetPreviousPage()
        {
            // With one page there is no predecessor. Otherwise it is the entry just below the
            // current index, which relies on the current page being last.
            _previousPage = (_wizardPages.Count == 1) ? null : _wizardPages[_currentPageIndex - 1];
        }

        #endregion

        #region Events and event-related members

        /// <summary>
        /// Notifies listeners that a new wizard page has been activated.
        /// </summary>
        public event Action WizardPageChanged;

        /// <summary>
        /// Notifies listeners that the wizard has finished processing. This is raised after all wizard cleanup has taken
        /// place, such as resetting the current wizard page index to back to the first page.
        /// </summary>
        public event Action WizardDone;

        #endregion

        #region Implementation of IWizardController

        /// <summary>
        /// Moves back to the page that preceded the current page.
        /// </summary>
        /// <param name="userData">Data that was provided to the current page.</param>
        public void GoToPreviousPage(object userData)
        {
            // The public path leaves the current page first. The event-driven path does not,
            // because the page has already left itself.
            GoToPreviousPage(userData, true);
        }

        /// <summary>
        /// Moves back to the page that preceded the current page.
        /// </summary>
        /// <param name="userData">Data that was provided to the current page.</param>
        /// <param name="leaveCurrentPage">TRUE when the current page should be left before leaving it.</param>
        private void GoToPreviousPage(object userData, bool leaveCurrentPage)
        {
            // This throws on the first page; callers should check HasPreviousPage or
            // IsPreviousPageAvailable first.
            if (!HasPreviousPage)
            {
                throw new ApplicationException("Cannot go to previous when one is not available.");
            }

            PopPage(userData, leaveCurrentPage);
        }

        /// <summary>
        /// Stores the previous page and sets the current page index to the preceding (previous) page in the history.
        /// </summary>
        /// <param name="userData">Data that was provided to the current page.</param>
        /// <param name="leaveCurrentPage">TRUE when the current page should be left before leaving it.</param>
        private void PopPage(object userData, bool leaveCurrentPage, bool cancelling = false)
        {
            // Events are unhooked before LeavePage, so navigation requests raised while leaving
            // are no longer handled by this controller.
            IWizardPage pageBeingLeft = CurrentPage;

            pageBeingLeft.PreviousPageRequested -= OnPreviousPageRequested;
            pageBeingLeft.NextPageRequested -= OnNextPageRequested;
            pageBeingLeft.FirstPageRequested -= OnFirstPageRequested;

            if (leaveCurrentPage)
            {
                pageBeingLeft.LeavePage();
            }

            // The current page is always the last entry. Removing it and decrementing keeps the
            // index on the new last entry.
            _wizardPages.RemoveAt(_currentPageIndex);
            _currentPageIndex--;
            SetPreviousPage();

            // During cancellation the pages beneath are not reactivated while the stack unwinds.
            if (!cancelling)
            {
                ActivateCurrentPage(pageBeingLeft, userData);
            }
        }

        /// <summary>
        /// Gets whether there is a previous page available.
        /// </summary>
        public bool HasPreviousPage
        {
            // This is based on the cached page, not the list count, so it is only correct after
            // SetPreviousPage has run.
            get { return _previousPage != null; }
        }

        /// <summary>
        /// Gets whether the previous page request is available for this controller, e.g. whether a previous page is available but
        /// not necessarily whether it is wise in all cases for the current page to request that it occur.
        /// </summary>
        public bool IsPreviousPageAvailable
        {
            get
            {
                // This implementation is dumb but it does show concern for cohesion in the interface working together.
                return HasPreviousPage;
            }
        }

        /// <summary>
        /// Gets the name of the previous page, or NULL if the current page does not have an available previous page.
        /// </summary>
        public string PreviousPageName
        {
            get { return HasPreviousPage ? _previousPage.Title : null; }
        }

        /// <summary>
        /// Gets the current wizard page.
        /// </summary>
        public IWizardPage CurrentPage
        {
            get { return _wizardPages[_currentPageIndex]; }
        }

        /// <summary>
        /// Gets the name of the current wizard page.
        /// </summary>
        public string CurrentPageName
        {
            get { return CurrentPage.Title; }
        }

        /// <summary>
        /// Gets the view of the current wizard page.
        /// </summary>
        public IFrameworkElement CurrentPageView
        {
            get { return CurrentPage.PageView; }
        }

        /// <summary>
        /// Gets whether the current page can be the final page of the wizard. This value is provided to help customize
        /// the text of the forward-moving button, e.g. a "Completion" button can change to a "Done" button.
        /// </summary>
        public bool CanCurrentPageBeFinal
        {
            get { return CurrentPage.CanBeFinalPage; }
        }

        /// <summary>
        /// Gets whether this wizard page has a custom top action, or whether it is supposed to be the final page of the
        /// wizard. Thus, this property can be used in the UI to set whether any extra button should be visible.
        /// </summary>
        public bool HasTopAction
        {
            get { return CurrentPage.HasCustomAction || CurrentPage.CanBeFinalPage; }
        }

        /// <summary>
        /// Gets whether the top action request is available for this controller, e.g. whether it's an active, known, action
        /// but not necessarily whether it is wise iff all cases for the current page to request that it occur.
        /// </summary>
        public bool IsTopActionAvailable
        {
            get { return HasTopAction; }
        }

        /// <summary>
        /// Gets the name of the top action, or NULL if the current page does not have an available top action.
        /// </summary>
        public string TopActionName
        {
            get
            {
                // If this page is the final page, use the Done Label.
                if (CurrentPage.CanBeFinalPage)
                {
                    return Resources.WizardController_DoneLabel;
                }

                // Else if this page has a custom action use it here.
                return CurrentPage.HasCustomAction ? CurrentPage.CustomActionName : null;
            }
        }

        /// <summary>
        /// Performs the top action of the current page. If the current page has a custom top action, this method requests
        /// that that action be performed; otherwise, the current page is left.
        /// </summary>
        public void DoTopAction()
        {
            // A custom action takes precedence over completion. The page stays current and nothing
            // is queued.
            if (CurrentPage.HasCustomAction)
            {
                CurrentPage.DoCustomAction();
                return;
            }

            if (CurrentPage.CanBeFinalPage)
            {
                // The final page is left and WizardDone is queued. The page stack is not unwound
                // here.
                CurrentPage.LeavePage();
                _delegateHelper.BeginInvoke(WizardDone);
                return;
            }

            throw new ApplicationException("Cannot do top action when neither a custom nor completion action exists.");
        }

        /// <summary>
        /// Cancels the wizard, e.g. discards the wizard navigation and reinitializes to the first page. The first page
        /// will not be notified that it is being re-activated. Instead, the wizard will have a notification specific to
        /// a cancellation so that the container can close its UI.
        /// </summary>
        public void CancelWizard()
        {
            // Every page above the first is left and removed without reactivation. The first page
            // is then left too, and no wizard event is raised.
            while (_currentPageIndex > 0)
            {
                // Leaving the current page was accomplished when the signal was received, but we still need to leave
                // all the other pages to do any cleanup, e.g. de-hooking events.
                PopPage(null, true, true);
            }

            CurrentPage.LeavePage();
        }

        /// <summary>
        /// Cancels any navigation and reinitializes to the first page. The first page is then notified that it is
        /// being activated.
        /// </summary>
        public void GoToFirstPage()
        {
            CancelWizard();
            // After cancelling, the first page is reactivated with a null sender and null data,
            // and WizardPageChanged is queued.
            ActivateCurrentPage(null, null);
        }

        #endregion

        #region Interface implementations

        #endregion
    }

    #endregion
}
