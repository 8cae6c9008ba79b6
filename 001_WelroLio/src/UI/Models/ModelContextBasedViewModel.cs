/*
 * Base view model tied to a model context: it starts with the list model's primary context, and
 * every assignment to ModelContext calls OnModelContextChanged so subclasses can rewire to the new
 * context.
 */
using WelroLio.Core.Models;
using WelroLio.Core;
using WelroLio.UI.Core;

namespace WelroLio.UI.Models
{
	public class ModelContextBasedViewModel<TViewType> : UIStateControllingViewModel<TViewType>, IModelContextBasedViewModel where TViewType : IModelReferencingView
	{
		private IModelContext _modelContext;
		
		#region Construction
		public ModelContextBasedViewModel(TViewType view, IModelContextListModel modelContextListModel) : base(view)
		{
			// The setter calls the virtual hook here, so overrides run before any derived
			// constructor body.
			ModelContext = modelContextListModel.PrimaryContext;
		} 
		#endregion
		
		#region Properties
		public IModelContext ModelContext
		{
			get { return _modelContext; }
			set
			{
				_modelContext = value;
				OnModelContextChanged();
			}
		}
		#endregion

		#region Methods
		protected virtual void OnModelContextChanged()
		{}
		#endregion
	}
}
