/*
 * Raises mouse, scroll, popup, empty-space and drag events for a color grid. Callers can reset
 * scrolling, show or hide a color popup, and map a point to a drag-over color index.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WelroLio.Core.ColorObjects;

namespace WelroLio.UI.Controls
{
	/*========================================================================*/

	public interface IColorGridViewBase : Views.IModelReferencingDragControlBase
	{
		event Action<IColor, int> ColorMouseDown;
		event Action<IColor> ColorMouseUp;
		event Action ColorListScrolled;
		event Action ColorPopupHidden;
		event Action ColorPopupDataContextReset;
		event Action EmptySpaceClicked;
		event Action DragRequested;

		void ResetScrollPosition();
		bool IsColorPopupVisible { get; }

		void ShowColorPopup(IColor color);
		void HideColorPopup();
		/// <summary>
		/// Returns a nullable bool, so callers must handle null as a third answer.
		/// </summary>
		bool? IsControlVisibleForColor(IColor color);
		int GetDragOverColorIndex(Point point);
	}
}
