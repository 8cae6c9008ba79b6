/*
 * Adds a parameterless selection event and two ways to scroll a color item into view, one of which
 * also shows its popup.
 */
using System.Windows;
using WelroLio.Core.ItemObjects;

namespace WelroLio.UI.Controls
{
	public interface IColorGridEditView : IColorGridViewBase
	{
		event System.Action SelectionChanged;

		void ScrollColorItemIntoView(IColorItem colorItemToSelect);
		void ScrollColorItemIntoViewAndShowPopup(IColorItem colorItemToSelect);
	}
}
