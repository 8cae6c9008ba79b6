/*
 * Lays a palette's colors out as a grid on printed pages. Each page gets a header with the palette
 * name and a date, a grid of color cells drawn by the selected color painter, and a page-number
 * footer. Columns come from the palette, and cell size and lines per page are recomputed from
 * PageSize on every read, so setting PageSize changes both PageCount and the layout.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Properties;
using WelroLio.UI.Controls;
using Color = WelroLio.Core.ColorObjects.Color;

namespace WelroLio.Core.Printing
{
  public class PalettePaginator : DocumentPaginator
  {
    private const double PrintMargin = 48;
    private const int PrintFontSize = 12;
    private readonly Palette _palette;
    private readonly IColorPainter _colorPainter;
    private readonly IOptionsModel _optionsModel;
    private readonly Typeface _typeface;
    /// <summary>
    /// Name and date are formatted once, so every page shows the same timestamp, taken when the
    /// paginator was created.
    /// </summary>
    private readonly FormattedText _formattedName;
    private readonly FormattedText _formattedDate;

    private Size _pageSize;

    public PalettePaginator(Palette palette, Size pageSize, IOptionsModel optionsModel, IColorPainterSelector colorPainterSelector)
    {
      _palette = palette;
      _pageSize = pageSize;
      _optionsModel = optionsModel;
      _colorPainter = colorPainterSelector.ColorPainter;
      _typeface = new Typeface(new FontFamily("Arial"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
      _formattedName = GetFormattedText(_palette.Name, _typeface, PrintFontSize);
      _formattedDate = GetFormattedText(String.Format("{0:g}", DateTime.Now), _typeface, PrintFontSize);
    }

    public override Size PageSize
    {
      get { return _pageSize; }

      set { _pageSize = value; }
    }

    private int ColorSize
    {
      // The swatch is 90% of its cell, which leaves a gap between swatches; a 100-unit cell gives
      // a 90-unit swatch.
      get { return (int) (ColorCellSize*0.9); }
    }

    private int ColorCellSize
    {
      // Printable width is split evenly across the palette's columns and truncated to an int; e.g.
      // width 816, margin 48 and 8 columns give (816 - 96) / 8 = 90.
      get { return (int) ((PageSize.Width - (2*PrintMargin))/ColorsPerLine); }
    }

    private int ColorsPerLine
    {
      get { return _palette.Columns; }
    }

    private int LinesPerPage
    {
      // Height less 144 units, divided by the cell size and truncated; e.g. height 1056 and cell
      // 90 give (1056 - 144) / 90 = 10 lines.
      get { return (int) ((_pageSize.Height - (2*72))/ColorCellSize); }
    }

    private int ColorsPerPage
    {
      get { return ColorsPerLine*LinesPerPage; }
    }

    public override bool IsPageCountValid
    {
      get { return (_palette != null) && (_palette.Colors != null); }
    }

    public override int PageCount
    {
      // Rounds up so a partly filled last page still counts; e.g. 85 colors at 80 per page give 2
      // pages.
      get { return (int) Math.Ceiling(_palette.Colors.Count/(double) ColorsPerPage); }
    }

    public override IDocumentPaginatorSource Source
    {
      get { return null; }
    }

    private static FormattedText GetFormattedText(string text, Typeface typeface, int fontSize)
    {
      return new FormattedText(text,
                               System.Globalization.CultureInfo.CurrentCulture,
                               FlowDirection.LeftToRight,
                               typeface,
                               fontSize,
                               Brushes.Black);
    }

    private int GetColorRangeStart(int pageNumber)
    {
      // The zero-based page number times colors per page is the index of the page's first color;
      // page 1 at 80 per page starts at 80.
      return ColorsPerPage*pageNumber;
    }

    private void DrawHeader(DrawingContext dc)
    {
      // Draw the palette name at the upper-left corner of the paper
      Point formatTextLocation = new Point(PrintMargin, PrintMargin);
      dc.DrawText(_formattedName, formatTextLocation);
      // Now draw the date at the upper-right corner of the paper
      formatTextLocation.X = _pageSize.Width - PrintMargin - _formattedDate.Width;
      dc.DrawText(_formattedDate, formatTextLocation);
    }

    private void DrawFooter(DrawingContext dc, int pageNumber)
    {
      // Draw the page number at the lower-right corner of the paper
      Point formatTextLocation = new Point();

      // Shows the page number one-based, with the total taken from PageCount.
      string pageText = String.Format(Resources.PalettePaginator_Printed_palette_footer_text, pageNumber + 1,
                                      PageCount);
      FormattedText formattedPageText = GetFormattedText(pageText, _typeface, PrintFontSize);
      formatTextLocation.X = _pageSize.Width - PrintMargin - formattedPageText.Width;
      formatTextLocation.Y = _pageSize.Height - PrintMargin;
      dc.DrawText(formattedPageText, formatTextLocation);
    }

    public override DocumentPage GetPage(int pageNumber)
    {
      DrawingVisual dvPage = new DrawingVisual();
      using (DrawingContext dc = dvPage.RenderOpen())
      {
        DrawHeader(dc);

        int start = GetColorRangeStart(pageNumber);
        // Clamp the last index to the final color so the last, possibly partial, page doesn't read
        // past the list.
        int end = start + ColorsPerPage - 1;
        if (end >= _palette.Colors.Count)
        {
          end = _palette.Colors.Count - 1;
        }

        for (int i = start; i <= end; ++i)
        {
          // The modulo turns the global index into a row on this page; e.g. with 8 columns and 10
          // lines, color 85 lands on row 0, column 5 of the second page.
          int line = (i/ColorsPerLine)%LinesPerPage;
          int col = i%ColorsPerLine;
          double colorX = (ColorCellSize*col) + PrintMargin;
          // Rows start at a fixed offset of 96 from the top edge, below the header text.
          double colorY = (ColorCellSize*line) + 96;
          Color printColor = (Color)_palette.Colors[i];
          SolidColorBrush printBrush = printColor.DrawBrush;
          Color bridgedColor = printColor.BridgedColor;
          // When the color has no bridged counterpart, a null brush is passed to the painter.
          SolidColorBrush bridgedBrush = bridgedColor == null ? null : bridgedColor.DrawBrush;
          _colorPainter.DrawColorForPrinting(dc, printBrush, colorX, colorY, ColorCellSize, ColorSize,
                                  _optionsModel.GridColorCornerRadius, bridgedBrush);
        }
        DrawFooter(dc, pageNumber);
      }

      return new DocumentPage(dvPage);
    }
  }
}
