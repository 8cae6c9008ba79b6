using WelroLio.UI.Models;

namespace WelroLio.UI.Core
{
    /// <summary>
    /// Provides the ability to register behavior onto all classes that derive from the <see cref="ViewModelBase"/>
    /// base class. This allows behavior to be streamlined in a way that is centralized in one spot, helping to
    /// keep the code scalable and organized.
    /// </summary>
    public interface IViewModelBehaviorHelper
    {
        /// <summary>
        /// Takes the model whose UI state is toggled; showByDefault is optional and false unless
        /// given.
        /// </summary>
        void DisableOnColorLoad(IUIStateControllingViewModel viewModel, bool showByDefault = false);
        void DisableOnPaletteBridging(IUIStateControllingViewModel viewModel, bool showByDefault = false);
        void DisableOnBridgeSaving(IUIStateControllingViewModel viewModel);
        void DisableOnFilterApplied(IModelContextBasedViewModel viewModel, bool showByDefault = false);
        void HideOnFilterApplied(IModelContextBasedViewModel viewModel);
        void CloseOnModalDialogShown(IViewReferencingModel viewModel, System.Action closeAction = null);

        /// <summary>
        /// While true, the close-on-modal-dialog behavior registered above is paused.
        /// </summary>
        bool IsCloseOnModalDialogShownPaused { get; set; }
    }
}
