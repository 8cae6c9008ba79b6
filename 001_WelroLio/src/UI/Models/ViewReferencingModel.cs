/*
 * Links a view model and its view in both directions: the constructor casts the view to TViewType
 * and sets its Model to this model.
 */
using WelroLio.Core;
using WelroLio.UI.Core;

namespace WelroLio.UI.Models
{
	public abstract class ViewReferencingModel<TViewType> : ViewModelBase, IViewReferencingModel where TViewType : IModelReferencingView
	{
		protected TViewType View { get; set; }
		public IModelReferencingView BaseView { get { return View; } }

        protected ViewReferencingModel(IModelReferencingView view)
        {
            View = (TViewType)view;
            var referencedView = View;
            referencedView.Model = this;
        }

		public IWindow GetViewWindow()
		{
			// Returns null when the view does not implement IWindow.
			return View as IWindow;
		}
	}
}
