using WelroLio.UI.Core;

namespace WelroLio.UI.Wizard
{
    /// <summary>
    /// One page in the wizard; pages drive navigation by raising these events rather than choosing
    /// views directly.
    /// </summary>
    public interface IWizardPage
    {
        /// <summary>
        /// Raised by the page to go back one step.
        /// </summary>
        event PreviousPageRequestedDelegate PreviousPageRequested;
        /// <summary>
        /// Raised by the page to move on; the page itself supplies the next page.
        /// </summary>
        event NextPageRequestedDelegate NextPageRequested;
        /// <summary>
        /// In case there's a "Home" action you can do in a sub-page that jump all the way back to the start.
        /// Not sure if that is the most clever way to do this, but it doesn't fit any of the other concepts..
        /// </summary>
        event FirstPageRequestedDelegate FirstPageRequested;

        /// <summary>
        /// Title shown for the page.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// View shown for the page.
        /// </summary>
        IFrameworkElement PageView { get; }

        /// <summary>
        /// Flags whether this kind of page should get a "Done" button upon being reached by walking forward
        /// in the wizard.
        /// </summary>
        bool CanBeFinalPage { get; }

        /// <summary>
        /// May optionally use userData to jump back into
        /// the "middle" of the page instead of the usually first page, provided the arg passed to this
        /// method was called by a wizard as a result of a GoToPreviousPage(userData) message passed to
        /// a wizard controller.
        /// </summary>
        void ActivatePage(IWizardPage senderPage, object userData);

        /// <summary>
        /// Called when the page stops being current.
        /// </summary>
        void LeavePage();


        /// <summary>
        /// Whether the page provides a custom action.
        /// </summary>
        bool HasCustomAction { get; }

        /// <summary>
        /// Label for the custom action.
        /// </summary>
        string CustomActionName { get; }

        /// <summary>
        /// Runs the custom action.
        /// </summary>
        void DoCustomAction();

        /// <summary>
        /// If true, the wizard will also not show a done button, but will close when focus is lost from the wizard.
        /// Note: _we_ (wizard) will take care of closing it upon window focus losage. The wizard page only
        /// needs to bother about delegating an indefinite action to us (just show them something like a message dialog
        /// with a link).
        /// </summary>
        bool ShouldCloseOnFocusLost { get; }
    }
}
