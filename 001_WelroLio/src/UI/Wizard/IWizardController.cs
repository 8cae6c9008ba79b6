using WelroLio.UI.Core;

namespace WelroLio.UI.Wizard
{
    /// <summary>
    /// Runs a sequence of wizard pages with back, first-page and top-action navigation, keeping a
    /// history of the pages walked through.
    /// </summary>
    public interface IWizardController
    {
        /// <summary>
        /// Raised whenever the current page changes.
        /// </summary>
        event System.Action WizardPageChanged;
        /// <summary>
        /// Raised when the wizard finishes.
        /// </summary>
        event System.Action WizardDone;


        // Note: We're explicitly limiting this to *some* weak form of depth of back-steps.
        // You are *not* allowed to skip pages within the walk-through history, or skip
        // pages (i.e. page A must always call PreviousPageRequested to go to page B, you can't
        // just do showView(B) in between showing view A and going to page C at the end).
        // (This is also why we do not allow any control over the next page, since the owning
        // page always calls the NextPageRequested delegate to go to the following one and having
        // an additional query about whether we should control this means I'd add unnecessary obfuscation.)
        bool HasPreviousPage { get; }


        /// <summary>
        /// Whether going back is currently possible, as opposed to HasPreviousPage merely having
        /// history.
        /// </summary>
        bool IsPreviousPageAvailable { get; }

        /// <summary>
        /// Label for the back button.
        /// </summary>
        string PreviousPageName { get; }

        /// <param name="userData">May only be provided in certain situations. This implementation depends on 
        /// the page being gone to having an appropriate ActivatePage implementation. So it's not usable as
        /// a general-purpose back jump mechanism.</param>
        void GoToPreviousPage(object userData);

        /// <summary>
        /// The page being shown.
        /// </summary>
        IWizardPage CurrentPage { get; }

        string CurrentPageName { get; }
        IFrameworkElement CurrentPageView { get; }


        /// <summary>
        /// True when the current page may end the wizard, as a Done button.
        /// </summary>
        bool CanCurrentPageBeFinal { get; }

        /// <summary>
        /// Whether the current page has a top action.
        /// </summary>
        bool HasTopAction { get; }

        /// <summary>
        /// Whether that action can be run right now.
        /// </summary>
        bool IsTopActionAvailable { get; }

        string TopActionName { get; }

        /// <summary>
        /// Runs the current page's top action.
        /// </summary>
        void DoTopAction();

        /// <summary>
        /// Leaves the wizard without completing it.
        /// </summary>
        void CancelWizard();

        /// <summary>
        /// [UserDataIssue]
        /// The problem with this is that it won't allow you to deliver userData to _that_ page.
        /// I guess I could cache the data from the last time the page requested next or previous
        /// if I really want to. One may cache it by type I guess, or it could also be a separate
        /// GoToFirstPage overload where you pass the data again. Not sure if it's needed, since
        /// the target page will deliver the user data to the new ActivatePage() overload which
        /// again allows them all to be re-entrant in the way they want. But taking down the page
        /// history upon entering the first page the second time (by stepping into the wizard
        /// again) is a bit harmless data-loss-wise because when all requests are sent back
        /// to them from the last page then we should lose all the SETTINGS changes in the other
        /// pages and come back to a base state, as such "the last page" should have a ContinueCommand
        /// that always spits them all back out again and tells the WorkflowSteps etc. that their
        /// wizards have been dissmissed..
        /// </summary>
        void GoToFirstPage();
    }
}
