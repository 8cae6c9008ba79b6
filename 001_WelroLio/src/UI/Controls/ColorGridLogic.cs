using System;
using System.Linq;
using System.Windows;
using WelroLio.Core;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.UI.Core;

namespace WelroLio.UI.Controls
{
  /// <summary>
  /// Not a singleton: each owner-drawn grid keeps its own layout and scroll state here.
  /// </summary>
  public class ColorGridLogic : IColorGridLogic
  {
    /// <summary>
    /// One shared instance marks the placeholder, so IndexOf finds it by reference and only one
    /// placeholder can sit in a palette at a time.
    /// </summary>
    public static readonly IColor NullColor = new Color();

    public int LastPlaceholderIndex { get; private set; }

    /// <summary>
    /// Returns true only when the placeholder was inserted or moved. An index of -1 means the drag
    /// is past every colour, so the placeholder goes to the end.
    /// </summary>
    public bool UpdateDragPlaceholder(IPalette palette, int dragOverColorIndex)
    {
      // lock the palette to prevent an exception from being thrown when just after a placeholder is inserted, the palette is added to.  This will be a very desirable occurrence during drags.
      // we lock during a drag, because we don't want a palette locked at all times, to prevent the add to palette methods from locking up.
      // I'm not ideal with this solution, but it seems effective enough for now.  After all, as all changes in the colors collection will occur on the main thread, we only need to worry when we are dragging.
      lock (palette)
      {
        var prevPlaceholderLoc = palette.Colors.IndexOf(NullColor);
        // no color was found if the current index is our place placeholder.
        var curPlaceholderLoc = dragOverColorIndex == -1 ? palette.Colors.Count : dragOverColorIndex;

        // do not change position of placeholder if placed at the last position
        if (palette.Colors.Count > 0
            && prevPlaceholderLoc == palette.Colors.Count - 1
            && dragOverColorIndex == -1)
        {
          // Already last and still past the end: keeping it here stops Count from pointing one
          // slot beyond it and moving it on every drag-over event.
          curPlaceholderLoc = prevPlaceholderLoc;
        }

        if (prevPlaceholderLoc == curPlaceholderLoc)
        {
          LastPlaceholderIndex = prevPlaceholderLoc;
          return false;
        }

        if (prevPlaceholderLoc > -1)
          palette.Colors.RemoveAt(prevPlaceholderLoc);

        // Removing the old placeholder shortens the list by one. For example, with Count 5 and a
        // target of 5, the removal leaves Count 4, so the insert index becomes 4.
        if (curPlaceholderLoc > palette.Colors.Count)
          curPlaceholderLoc--;

        palette.Colors.Insert(curPlaceholderLoc, NullColor);
        LastPlaceholderIndex = curPlaceholderLoc;

        return true;
      }
    }

    #region Grid layout

    // Cells are laid out row by row in unscaled units (cellWidth by cellHeight, plus one text line
    // for the name and one for the category when shown), below a top border and the palette
    // header; the whole grid is scaled so that the columns fill the control's width. Scroll
    // offsets, the header height and the points handed in are in the control's own units.
    private double _cellWidth = ColorPainterBase.ColorCellWidth;
    private double _cellHeight = ColorPainterBase.ColorCellHeight;
    private double _virtualBorderSize;
    private int _columns = 1;
    private int _rowCount;
    private bool _limitToOneRow;
    private double _headerHeight;
    private double _viewportHeight;
    private int _renderIndex;

    public bool ShowColorNames { get; set; }
    public bool ShowColorCategories { get; set; }
    public double ScrollYOffset { get; set; }
    public double ColorScaleFactor { get; private set; } = 1.0;
    public double ActualGridHeight { get; private set; }
    public double ColorCellDrawXOffset { get; private set; }
    public double ColorCellDrawYOffset { get; private set; }
    public bool RenderingAboveViewport { get; private set; }
    public bool RenderingBelowViewport { get; private set; }

    /// <summary>
    /// Text keeps its font size on screen whatever the scale, up to twice that size in the cell.
    /// </summary>
    public double ScaledNameTextFontSize
    {
      get { return Math.Min(ColorPainterBase.ColorNameFontSize / ColorScaleFactor, 2 * ColorPainterBase.ColorNameFontSize); }
    }

    public double ScaledCategoryTextFontSize
    {
      get { return Math.Min(ColorPainterBase.ColorCategoryFontSize / ColorScaleFactor, 2 * ColorPainterBase.ColorCategoryFontSize); }
    }

    public double ScaledNameTextLineHeight
    {
      get { return ScaledNameTextFontSize * ColorPainterBase.ColorNameTextHeight / ColorPainterBase.ColorNameFontSize; }
    }

    private double RowHeight
    {
      get
      {
        int textLines = ShowColorNames ? (ShowColorCategories ? 2 : 1) : 0;
        return _cellHeight + textLines * ScaledNameTextLineHeight;
      }
    }

    /// <summary>
    /// The selection border in unscaled units: the full size while cells are shown at most at
    /// cellSize, thinner when they are drawn larger so that it keeps its size on screen.
    /// </summary>
    public double GetVirtualBorderSize(int columns, double availableWidth, double cellSize, double maxBorderSize)
    {
      if (columns <= 0 || availableWidth <= 0 || cellSize <= 0)
      {
        return maxBorderSize;
      }
      double scale = availableWidth / (columns * cellSize);
      return scale > 1.0 ? maxBorderSize / scale : maxBorderSize;
    }

    public int GetNumberOfRows(int colorCount, int columns, bool limitToOneRow)
    {
      if (colorCount <= 0)
      {
        return 0;
      }
      int rows = (colorCount + Math.Max(columns, 1) - 1) / Math.Max(columns, 1);
      return limitToOneRow ? 1 : rows;
    }

    private void SetLayout(double cellWidth, double cellHeight, double virtualBorderSize, int columns, double width,
                           bool showNames, bool showCategories)
    {
      _cellWidth = cellWidth;
      _cellHeight = cellHeight;
      _virtualBorderSize = virtualBorderSize;
      _columns = Math.Max(columns, 1);
      ColorScaleFactor = width > 0 ? width / (_columns * _cellWidth) : 1.0;
      ShowColorNames = showNames;
      ShowColorCategories = showNames && showCategories;
    }

    public void OnMeasureStart(double cellWidth, double cellHeight, double virtualBorderSize, int columns, int colorCount,
                               double availableWidth, bool limitToOneRow, bool showNames, bool showCategories)
    {
      SetLayout(cellWidth, cellHeight, virtualBorderSize, columns, availableWidth, showNames, showCategories);
      _limitToOneRow = limitToOneRow;
      _rowCount = GetNumberOfRows(colorCount, _columns, limitToOneRow);
      ActualGridHeight = _rowCount == 0 ? 0 : (_virtualBorderSize + _rowCount * RowHeight) * ColorScaleFactor;
    }

    public void OnRenderStart(double cellWidth, double cellHeight, double virtualBorderSize, int columns, double actualWidth,
                              double actualHeight, bool showNames, bool showCategories, double headerHeight)
    {
      SetLayout(cellWidth, cellHeight, virtualBorderSize, columns, actualWidth, showNames, showCategories);
      _headerHeight = headerHeight;
      _viewportHeight = actualHeight;
      _renderIndex = -1;
      RenderingAboveViewport = false;
      RenderingBelowViewport = false;
    }

    /// <summary>
    /// Moves to the next cell of the render pass and works out where it is drawn and whether it
    /// lies above or below the visible part of the grid.
    /// </summary>
    public void OnNextColor()
    {
      _renderIndex++;
      int row = _renderIndex / _columns;
      ColorCellDrawXOffset = (_renderIndex % _columns) * _cellWidth;
      ColorCellDrawYOffset = (_headerHeight - ScrollYOffset) / ColorScaleFactor + _virtualBorderSize + row * RowHeight;
      RenderingBelowViewport = (_limitToOneRow && row > 0) || ColorCellDrawYOffset * ColorScaleFactor >= _viewportHeight;
      RenderingAboveViewport = (ColorCellDrawYOffset + RowHeight) * ColorScaleFactor <= 0;
    }

    public int GetColorCellIndex(Point point, int colorCount)
    {
      Rect cellRect;
      return GetColorCellIndex(point, colorCount, out cellRect);
    }

    /// <summary>
    /// The index of the colour under a point of the control, or -1 outside every cell; cellRect
    /// is that cell's area in the control's units (empty for -1).
    /// </summary>
    public int GetColorCellIndex(Point point, int colorCount, out Rect cellRect)
    {
      cellRect = Rect.Empty;
      double x = point.X / ColorScaleFactor;
      double y = (point.Y + ScrollYOffset - _headerHeight) / ColorScaleFactor - _virtualBorderSize;
      if (x < 0 || y < 0)
      {
        return -1;
      }
      int column = (int)(x / _cellWidth);
      int row = (int)(y / RowHeight);
      int index = row * _columns + column;
      if (column >= _columns || (_limitToOneRow && row > 0) || index >= colorCount)
      {
        return -1;
      }
      cellRect = new Rect(column * _cellWidth * ColorScaleFactor,
                          _headerHeight - ScrollYOffset + (_virtualBorderSize + row * RowHeight) * ColorScaleFactor,
                          _cellWidth * ColorScaleFactor, RowHeight * ColorScaleFactor);
      return index;
    }

    /// <summary>
    /// The cell's area measured from the top of the whole grid (header included), as used for the
    /// scroll offset that brings it into view.
    /// </summary>
    public Rect GetActualFullRectForItemAtIndex(int index, int columns)
    {
      int rowWidth = Math.Max(columns, 1);
      return new Rect((index % rowWidth) * _cellWidth * ColorScaleFactor,
                      _headerHeight + (_virtualBorderSize + (index / rowWidth) * RowHeight) * ColorScaleFactor,
                      _cellWidth * ColorScaleFactor, RowHeight * ColorScaleFactor);
    }

    #endregion
  }
}
