/*
 * Adds scrolling a grid row into view and showing the popup for one of its colors.
 */
using System.Windows;
using WelroLio.Core.ColorObjects;

namespace WelroLio.UI.Controls
{
	public interface IColorGridView : IColorGridViewBase
	{
		void ScrollRowIntoViewAndShowPopup(IColorGridRow colorGridRow, IColor color);
	}
}
