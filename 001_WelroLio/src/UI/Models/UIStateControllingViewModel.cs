/*
 * Adds two bindable flags, IsUIVisible and IsUIEnabled, to a view model that references its view.
 * Each setter stores the value, raises PropertyChanged by name and then calls an overridable hook,
 * even when the value did not change.
 */
using System;
using WelroLio.UI.Core;

namespace WelroLio.UI.Models
{
	public abstract class UIStateControllingViewModel<TViewType> : ViewReferencingModel<TViewType>, IUIStateControllingViewModel where TViewType : IModelReferencingView
	{
		private Boolean _isUIVisible;

		#region Construction
		protected UIStateControllingViewModel(TViewType view) : base(view)
		{}
		#endregion

		#region IUIStateControllingViewModel implementation
		public virtual Boolean IsUIVisible
		{
			get { return _isUIVisible; }
			set
			{
				_isUIVisible = value;
				NotifyPropertyChanged("IsUIVisible");
				// The hook runs after the notification, so bindings already see the new value.
				OnIsUIVisibleChanged();
			}
		}

		protected virtual void OnIsUIVisibleChanged()
		{}

		private Boolean _isUIEnabled;
		public virtual Boolean IsUIEnabled
		{
			get { return _isUIEnabled; }
			set
			{
				_isUIEnabled = value;
				NotifyPropertyChanged("IsUIEnabled");
				OnIsUIEnabledChanged();
			}
		}

		protected virtual void OnIsUIEnabledChanged()
		{}
		#endregion
	}
}
