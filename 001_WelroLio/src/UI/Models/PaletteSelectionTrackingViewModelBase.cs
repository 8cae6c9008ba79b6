/*
 * Base view model that follows the palette selection model of its current context and routes
 * PaletteSelected to the OnPaletteSelected hook. On each context change it unsubscribes from the
 * old selection model, takes the new context's model and subscribes again. OnDispose unsubscribes.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Models;
using WelroLio.UI.Core;

namespace WelroLio.UI.Models
{
	public abstract class PaletteSelectionTrackingViewModelBase<TViewType> : ModelContextBasedViewModel<TViewType>,IPaletteSelectionTrackingViewModelBase
		where TViewType : IModelReferencingView
	{
		/// <summary>
		/// Set during construction, because the base constructor assigns ModelContext.
		/// </summary>
		protected IPaletteSelectionModel _paletteSelectionModel;

		protected PaletteSelectionTrackingViewModelBase(TViewType view, IModelContextListModel modelContextListModel) : base(view, modelContextListModel)
		{}

		private void RegisterListeners()
		{
			_paletteSelectionModel.PaletteSelected += OnPaletteSelected;
		}

		protected override void OnDispose()
		{
			UnregisterListeners();
			base.OnDispose();
		}

		private void UnregisterListeners()
		{
			if (_paletteSelectionModel != null)
			{
				_paletteSelectionModel.PaletteSelected -= OnPaletteSelected;
			}
		}

		protected override void OnModelContextChanged()
		{
			base.OnModelContextChanged();
			// Unsubscribing first keeps exactly one handler attached, even when the same selection
			// model comes back.
			UnregisterListeners();
			_paletteSelectionModel = ModelContext.PaletteSelectionModel;
			RegisterListeners();
		}

		protected virtual void OnPaletteSelected(IPalette palette)
		{}
	}
}
