/*
 * Computes layout, scrolling and hit testing for an owner-drawn color grid. The measure and render
 * start calls take cell sizes, border, columns, dimensions and name or category flags. The
 * read-only scaled sizes, offsets and viewport flags take no inputs, so they depend on the state
 * those calls and OnNextColor set.
 */
using WelroLio.Core.ColorObjects;

namespace WelroLio.UI.Controls
{
	public interface IColorGridLogic
	{
		bool UpdateDragPlaceholder(IPalette palette, int dragOverColorIndex);
		int LastPlaceholderIndex { get; }

		// Layout of the owner-drawn grid: cells in unscaled units, scaled to the control's width.
		bool ShowColorNames { get; set; }
		bool ShowColorCategories { get; set; }
		double ScrollYOffset { get; set; }
		double ColorScaleFactor { get; }
		double ScaledNameTextFontSize { get; }
		double ScaledCategoryTextFontSize { get; }
		double ScaledNameTextLineHeight { get; }
		double ActualGridHeight { get; }
		double ColorCellDrawXOffset { get; }
		double ColorCellDrawYOffset { get; }
		bool RenderingAboveViewport { get; }
		bool RenderingBelowViewport { get; }
		double GetVirtualBorderSize(int columns, double availableWidth, double cellSize, double maxBorderSize);
		void OnMeasureStart(double cellWidth, double cellHeight, double virtualBorderSize, int columns, int colorCount,
		                    double availableWidth, bool limitToOneRow, bool showNames, bool showCategories);
		void OnRenderStart(double cellWidth, double cellHeight, double virtualBorderSize, int columns, double actualWidth,
		                   double actualHeight, bool showNames, bool showCategories, double headerHeight);
		/// <summary>
		/// Takes no arguments, so it can only advance per-color drawing state left by the last
		/// OnRenderStart.
		/// </summary>
		void OnNextColor();
		int GetNumberOfRows(int colorCount, int columns, bool limitToOneRow);
		int GetColorCellIndex(System.Windows.Point point, int colorCount);
		/// <summary>
		/// Same as the two-argument overload, but it also hands back the hit cell's rectangle
		/// through an out parameter.
		/// </summary>
		int GetColorCellIndex(System.Windows.Point point, int colorCount, out System.Windows.Rect cellRect);
		System.Windows.Rect GetActualFullRectForItemAtIndex(int index, int columns);
	}
}
