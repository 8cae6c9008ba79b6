/*
 * Carries a model context and a view model for a popup-showing event; both are set once in the
 * constructor and exposed with private setters.
 */
using WelroLio.Core;
using WelroLio.Core.Models;

namespace WelroLio.UI.Models
{
    [IsImmutable]
    public class ViewModelShowingPopupEventPayload
    {
        public ViewModelShowingPopupEventPayload(IModelContext modelContext, IViewReferencingModel viewModel)
        {
            ModelContext = modelContext;
            ViewModel = viewModel;
        }

        public IModelContext ModelContext { get; private set; }

        public IViewReferencingModel ViewModel { get; private set; }
    }
}
