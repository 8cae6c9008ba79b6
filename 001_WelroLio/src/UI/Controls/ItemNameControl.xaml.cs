using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using WelroLio.Core.ItemObjects;
using WelroLio.Core.UI;
using WelroLio.UI.Core;

namespace WelroLio.UI.Controls
{
	/// <summary>
	/// Interaction logic for ItemNameControl.xaml
	/// </summary>
	public partial class ItemNameControl
	{
		public ItemNameControl()
		{
			InitializeComponent();

			DataContextChanged += OnDataContextChanged;
		}

		/// <summary>
		/// Unsubscribes from the old item and subscribes to the new one, if any.
		/// </summary>
		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			var oldItem = e.OldValue as IItem;
			if (oldItem != null)
				oldItem.PropertyChanged -= OnItemDataChanged;
			var item = ((IItem) e.NewValue);
			if (item != null)
				item.PropertyChanged += OnItemDataChanged;
		}

		/// <summary>
		/// A change to Icon makes the image binding read its source again, and the dispatch runs
		/// that refresh on the control's own thread.
		/// </summary>
		private void OnItemDataChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Icon")
			{
				Dispatcher.SafeDispatch(() => _image.GetBindingExpression(Image.SourceProperty).UpdateTarget());
			}
		}
	}
}
