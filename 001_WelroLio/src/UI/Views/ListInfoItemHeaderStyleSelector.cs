/*
 * Chooses a WPF item style by looking up one of three resource keys on the item's container:
 * header, placeholder or normal. Items that are not ListInfoItemBase get the normal style.
 */
using System.Windows;
using System.Windows.Controls;
using WelroLio.UI.Core;
using WelroLio.UI.Controls;

namespace WelroLio.UI.Views
{
	public class ListInfoItemHeaderStyleSelector : StyleSelector
	{
		public string NormalItemStyleKey { get; set; }
		public string HeaderItemStyleKey { get; set; }
		public string PlaceholderItemStyleKey { get; set; }

		public override Style SelectStyle(object item, DependencyObject container)
		{
			ListInfoItemBase listInfoItem = item as ListInfoItemBase;
			if (listInfoItem != null)
			{
				return FindStyleInListInfoItem(listInfoItem, container);
			}

			return FindNormalItemStyle(container);
		}

		private Style FindNormalItemStyle(DependencyObject container)
		{
			return (Style)((FrameworkElement)container).FindResource(NormalItemStyleKey);
		}

		private Style FindStyleInListInfoItem(ListInfoItemBase listInfoItem, DependencyObject container)
		{
			// Header is checked first, so an item flagged as both header and placeholder gets the
			// header style.
			if (listInfoItem.IsHeader)
			{
				return (Style)((FrameworkElement)container).FindResource(HeaderItemStyleKey);
			}
			if (listInfoItem.IsPlaceholder)
			{
				return (Style)((FrameworkElement)container).FindResource(PlaceholderItemStyleKey);
			}
			return FindNormalItemStyle(container);
		}
	}
}
