using System.ComponentModel;
using System.Windows.Input;
using WelroLio.UI.Core;

namespace WelroLio.UI.Wizard
{
    /// <summary>
    /// Bindable state for the wizard frame: the back button, the page title and view, and the top
    /// action button.
    /// </summary>
    public interface IWizardControllerViewModel : INotifyPropertyChanged
    {
        // BACK?

        bool IsPreviousButtonVisible { get; }

        /// <summary>
        /// Back button text.
        /// </summary>
        string PreviousButtonText { get; }

        /// <summary>
        /// Navigates back one page.
        /// </summary>
        ICommand GoToPreviousPageCommand { get; }


        // CURRENT PAGE


        bool IsWizardActive { get; set; } // should this be a part of this kind of interface?


        /// <summary>
        /// Title of the current page.
        /// </summary>
        string CurrentTitle { get; }

        /// <summary>
        /// View of the current page.
        /// </summary>
        IFrameworkElement CurrentView { get; }


        // ACTION


        bool IsTopActionButtonVisible { get; }

        /// <summary>
        /// Text for the top action button.
        /// </summary>
        string TopActionButtonText { get; }

        /// <summary>
        /// Runs the top action.
        /// </summary>
        ICommand DoTopActionCommand { get; }


        /// <summary>
        /// When true, the Esc key triggers the top action.
        /// </summary>
        bool CanUseEscKeyForTopAction { get; }
    }
}
