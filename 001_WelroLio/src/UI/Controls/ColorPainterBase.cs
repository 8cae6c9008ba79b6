/*
 * Renders color swatches into a WPF DrawingContext. Each swatch is a white rounded tile holding
 * one color, or a split of fill and bridge colors, with an optional selection border, corner
 * triangles for out-of-gamut flags, name and category text, drop bars and a number badge.
 * DrawColor draws a single fixed 100 by 100 tile at the origin, DrawColorInGrid draws a 110 by 100
 * cell at an offset using settings from ColorGridDrawStyle, and DrawColorForPrinting draws only
 * the tile. Each path calls the same private helpers, border first and overlays after, so later
 * layers paint over earlier ones. Brushes, typefaces and gamut images are built once in the
 * constructor and only read afterwards, and the class also draws a centered text prompt and builds
 * tooltip borders.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using WelroLio.Core.Utility;
using WelroLio.Properties;
using Color=WelroLio.Core.ColorObjects.Color;
using Pen = System.Windows.Media.Pen;
using System;

namespace WelroLio.UI.Controls
{
    /// <summary>
    /// Has no abstract members, so a subclass needs only to pass the image cache and note logic
    /// through to the constructor.
    /// </summary>
    public abstract class ColorPainterBase : IColorPainter
    {
        /// <summary>
        /// Grid cells are 110 wide but 100 high, and the 100 selection square is centered
        /// horizontally in them, leaving 5 on each side.
        /// </summary>
        public const double ColorCellWidth = 110.0;
        public const double ColorCellHeight = 100.0;
        /// <summary>
        /// Swatch size used by DrawColor; inside the 100 square it leaves 5 on each side, which the
        /// number badge placement depends on.
        /// </summary>
        public const double PreferredColorWidthHeight = 90.0;
        public const double MaxVirtualBorderSize = 6.0;
        /// <summary>
        /// Added to PreferredColorWidthHeight to give 95, where the number badge's lower-right
        /// corner lands, matching the swatch's lower-right corner in DrawColor.
        /// </summary>
        private const double ColorNumberMargin = 5.0;
        public const double ColorNameTextHeight = 15.0;
        public const double ColorNameFontSize = 11;
        public const double ColorCategoryFontSize = 10;
        /// <summary>
        /// Applied with PushOpacity to the gamut image only, not to the triangle drawn beneath it.
        /// </summary>
        private const double GamutIndicatorOpacity = .5;
        /// <summary>
        /// Pen width of the selection border in DrawColor; the border rectangle is inset by half of
        /// it.
        /// </summary>
        public const double PreferredSelectionBorderThickness = 2.0;
        public const double PreferredCornerRadius = 10.0;

        private readonly IImageCache _imageCache;
        private readonly IColorNoteLogic _colorNoteLogic;
        private readonly SolidColorBrush _colorNumberBrush;
        private readonly SolidColorBrush _colorNumberBackgroundBrush;
        private readonly SolidColorBrush _dropBarBrush;
        private readonly SolidColorBrush _lightSelectionBrush;
        private readonly SolidColorBrush _darkSelectionBrush;
        private readonly SolidColorBrush _lightSelectionNoFocusBrush;
        private readonly SolidColorBrush _darkSelectionNoFocusBrush;
        private readonly SolidColorBrush _outOfGamutIndicatorBrush;
        private readonly Pen _colorNumberBackgroundPen;
        private readonly Typeface _numberTypeface;
        private readonly Typeface _promptTypeface;
        private readonly Typeface _colorNameTypeface;
        private readonly Typeface _colorCategoryTypeface;
        /// <summary>
        /// The display image marks the two display-gamut triangles and the printer image marks the
        /// bridge-gamut triangle.
        /// </summary>
        private readonly BitmapImage _gamutDisplayImage;
        private readonly BitmapImage _gamutPrinterImage;

        /// <summary>
        /// Builds every brush, pen, typeface and image once so the drawing methods only read them;
        /// the predefined Brushes are already frozen, and the out-of-gamut brush and the number pen
        /// are frozen here.
        /// </summary>
        protected ColorPainterBase(IImageCache imageCache, IColorNoteLogic colorNoteLogic)
        {
            _imageCache = imageCache;
            _colorNoteLogic = colorNoteLogic;

            _lightSelectionBrush = Brushes.White;
            _lightSelectionNoFocusBrush = Brushes.LightGray;
            _darkSelectionBrush = Brushes.Black;
            _darkSelectionNoFocusBrush = new SolidColorBrush(new System.Windows.Media.Color { A = 255, R = 77, G = 77, B = 77 });
            _dropBarBrush = Brushes.Red;
            _colorNumberBrush = Brushes.White;
            _colorNumberBackgroundBrush = Brushes.Gray;
            // Shared by the number badge and the text prompt; with a width of 4 its stroke reaches
            // 2 outside each background rectangle.
            _colorNumberBackgroundPen = CreatePen(_colorNumberBackgroundBrush, 4);
            _outOfGamutIndicatorBrush = new SolidColorBrush(new System.Windows.Media.Color { A = 255, R = 248, G = 243, B = 60 });
            _outOfGamutIndicatorBrush.Freeze();

            // All text uses Arial: bold for numbers and names, normal for the prompt and
            // categories, with names and categories semi-condensed.
            _numberTypeface = new Typeface(new FontFamily("Arial"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal);
            _promptTypeface = new Typeface(new FontFamily("Arial"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
            _colorNameTypeface = new System.Windows.Media.Typeface(new FontFamily("Arial"), FontStyles.Normal, FontWeights.Bold, FontStretches.SemiCondensed);
            _colorCategoryTypeface = new System.Windows.Media.Typeface(new FontFamily("Arial"), FontStyles.Normal, FontWeights.Normal, FontStretches.SemiCondensed);

            // Images are looked up by file name in the injected cache and the loaded instances are
            // reused for every indicator drawn.
            _gamutDisplayImage = _imageCache.GetImage("GamutDisplay.png");
            _gamutPrinterImage = _imageCache.GetImage("GamutPrinter.png");
        }

        /// <summary>
        /// Freezing makes the pen read-only, so WPF can reuse it across renders and share it
        /// between threads.
        /// </summary>
        private static Pen CreatePen(Brush brush, double thickness)
        {
            var p = new Pen(brush, thickness);
            p.Freeze();
            return p;
        }

        /// <summary>
        /// Draws one swatch in a fixed 100 by 100 square, with ColorCellHeight serving as both cell
        /// width and selection size, so no horizontal margin applies and the 90 swatch sits at (5,
        /// 5). A null color is accepted and shows no gamut triangles.
        /// </summary>
        public void DrawColor(DrawingContext drawingContext, Color color, SolidColorBrush fillBrush, SolidColorBrush bridgeToBrush,
            bool drawColorNumber, int colorNumber, double cornerRadius, bool drawSelectionBorder,
            bool areDisplayGamutWarningsVisible, bool areBridgeGamutWarningsVisible, bool isOriginalDisplayGamutWarningVisible)
        {
            //For now we will just always use white selection borders.
            DrawSelectionBorder(drawingContext, 0, 0, ColorCellHeight, ColorCellHeight, ColorCellHeight, PreferredSelectionBorderThickness, cornerRadius, SelectionBorderStyles.LightColorWithFocus, drawSelectionBorder);

            // The outline width of 0 matters only when both brushes are null, because only that
            // case draws an outline.
            DrawColorRectangleInGrid(drawingContext, fillBrush, 0, 0, ColorCellHeight, ColorCellHeight, PreferredColorWidthHeight, cornerRadius, bridgeToBrush, 0);

            // The flags default to false, so a null color leaves every triangle undrawn.
            bool? isOutOfGamutForDisplay = false;
            bool? isBridgedColorOutOfGamutForDisplay = false;
            bool? isOutOfGamutForBridgedColor = false;
            if (color != null)
            {
                isOutOfGamutForDisplay = color.IsOutOfGamutForDisplay;
                isBridgedColorOutOfGamutForDisplay = color.IsBridgedColorOutOfGamutForDisplay;
                isOutOfGamutForBridgedColor = color.IsOutOfGamutForBridgedColor;
            }
            // Passing 100 for both the cell size and the selection size puts the triangles flush
            // with the corners of the square from (0, 0) to (100, 100).
            DrawOutOfGamutIndicators(drawingContext, isOutOfGamutForDisplay, isBridgedColorOutOfGamutForDisplay, isOutOfGamutForBridgedColor, 0, 0, ColorCellHeight, ColorCellHeight,
                PreferredColorWidthHeight, ColorCellHeight, areDisplayGamutWarningsVisible,
                areBridgeGamutWarningsVisible, isOriginalDisplayGamutWarningVisible);

            // The badge is drawn last so it sits on top of the swatch and any bottom-right
            // triangle.
            if (drawColorNumber)
                DrawColorNumber(drawingContext, 0, 0, colorNumber);
        }

        /// <summary>
        /// Draws only the swatch, with no border, indicators or text. colorWidth is passed as both
        /// the selection size and the swatch size, so the swatch is centered horizontally in
        /// colorCellWidth and starts exactly at yOffset.
        /// </summary>
        public void DrawColorForPrinting(DrawingContext drawingContext, SolidColorBrush fillBrush, double xOffset,
            double yOffset, double colorCellWidth, double colorWidth, double cornerRadius, SolidColorBrush bridgeToBrush)
        {
            DrawColorRectangleInGrid(drawingContext, fillBrush, xOffset, yOffset, colorCellWidth, colorWidth, colorWidth, cornerRadius, bridgeToBrush, 0);
        }

        /// <summary>
        /// Draws one grid cell at cellDrawOffset in layer order: selection border, swatch, gamut
        /// triangles, name and category below the cell, then drop bars. It reads color properties
        /// without a null check, so color must not be null.
        /// </summary>
        public virtual void DrawColorInGrid(DrawingContext drawingContext, ColorGridDrawStyle drawStyle, Color color,
            SolidColorBrush fillBrush, SolidColorBrush bridgeToBrush, Point cellDrawOffset, bool drawSelectionBorder,
            bool drawDropBarOnLeft, bool drawDropBarOnRight)
        {
            // The 100 selection square is centered in the 110-wide cell, so its left edge sits at
            // X + 5.
            DrawSelectionBorder(drawingContext, cellDrawOffset.X, cellDrawOffset.Y, ColorCellWidth, ColorCellHeight,
                ColorCellHeight, drawStyle.VirtualSelectionBorderWidth, drawStyle.CornerRadius,
                drawStyle.SelectionBorderStyle, drawSelectionBorder);
            
            // Grid swatches pass 2 as the outline width, which is used only when both brushes are
            // null.
            DrawColorRectangleInGrid(drawingContext, fillBrush, cellDrawOffset.X, cellDrawOffset.Y, ColorCellWidth,
                ColorCellHeight, drawStyle.ColorWidth, drawStyle.CornerRadius, bridgeToBrush, 2);

            bool? isOutOfGamutForDisplay = color.IsOutOfGamutForDisplay;
            bool? isBridgedColorOutOfGamutForDisplay = color.IsBridgedColorOutOfGamutForDisplay;
            bool? isOutOfGamutForBridgedColor = color.IsOutOfGamutForBridgedColor;

            DrawOutOfGamutIndicators(drawingContext, isOutOfGamutForDisplay, isBridgedColorOutOfGamutForDisplay, isOutOfGamutForBridgedColor,
                cellDrawOffset.X, cellDrawOffset.Y, ColorCellWidth, ColorCellHeight, drawStyle.ColorWidth,
                ColorCellHeight, drawStyle.AreDisplayGamutWarningsVisible, drawStyle.AreBridgeGamutWarningsVisible,
                drawStyle.IsOriginalDisplayGamutWarningVisible);

            // The category is fetched only when names are shown and ShowCategories is set;
            // otherwise it is null, which suppresses the category line.
            if (drawStyle.ShowNames)
            {
                string colorName = color.DisplayName;
                string colorCategory = drawStyle.ShowCategories ? _colorNoteLogic.GetDisplayCategory(color) : null;

                // Text is placed from Y + 100, the bottom of the cell, so the surrounding layout
                // must leave room underneath.
                DrawColorNameAndCategory(drawingContext, cellDrawOffset.X, cellDrawOffset.Y,
                    ColorCellWidth, ColorCellHeight, ColorCellHeight, drawStyle.ColorWidth, colorName,
                    drawStyle.ScaledNameTextFontSize, drawStyle.ScaledCategoryTextFontSize, drawStyle.ScaledNameTextLineHeight, drawStyle.TextGrayscaleBrush, drawStyle.VirtualSelectionBorderWidth,
                    colorCategory, drawStyle.UseLightColorSelectionBrush);
            }

            // Drop bars come last so they paint over the selection border at the cell's left or
            // right edge.
            DropDropBars(drawingContext, cellDrawOffset.X, cellDrawOffset.Y, ColorCellWidth, ColorCellHeight,
                drawStyle.VirtualSelectionBorderWidth, drawDropBarOnLeft, drawDropBarOnRight);
        }

        /// <summary>
        /// Sizes the triangles from the swatch width and anchors them to the corners of the
        /// centered selection square. For DrawColor, a swatch of 90 gives a leg of 90/3.3 ≈ 27.3,
        /// an image of ≈ 13.6 and a margin of (27.3 − 13.6)/8 ≈ 1.7. In the grid, the square's
        /// origin shifts by (110 − 100)/2 = 5 in x and by 0 in y. Each of the three triangles is
        /// drawn independently when its flag is true and its warning switch is on.
        /// </summary>
        private void DrawOutOfGamutIndicators(DrawingContext drawingContext, bool? isOutOfGamutForDisplay, bool? isBridgedColorOutOfGamutForDisplay, bool? isOutOfGamutForBridgedColor,
            double colorCellXOffset, double colorCellYOffset, double colorCellWidth, double colorCellHeight, double colorWidthHeight, double selectionCellWidthHeight,
            bool areDisplayGamutWarningsVisible, bool areBridgeGamutWarningsVisible, bool isOriginalDisplayGamutWarningVisible)
        {
            // The triangles hug the corners of the selection square, not the smaller swatch inside
            // it.
            double xOffset = colorCellXOffset + (colorCellWidth - selectionCellWidthHeight) / 2;
            double yOffset = colorCellYOffset + (colorCellHeight - selectionCellWidthHeight) / 2;

            double totalTriangleLegLength = colorWidthHeight / 3.3;
            double imageHeightWidth = totalTriangleLegLength / 2;
            // The image is half the leg, and the margin is an eighth of the remaining length,
            // which keeps the icon close to the right-angle corner.
            double imageMargin = (totalTriangleLegLength - imageHeightWidth) / 8;

            //The technique to make the triangle indicator is to make a triangle geometry and draw it.
            //We then draw an image inside the indicator triangle with an opacity level of .5,
            //which leaves the background whiter. Without the double drawing of the image and triangle, 
            //we would have to use a grayscale image so that the change in opacity would work correctly.  
            //If we make the opacity any higher, then the triangle colors no longer show through enough.
            if (isOutOfGamutForDisplay.IsTrue())
            {
                // This triangle needs both the display-warning switch and the original-display
                // switch, while each of the other two needs only one switch.
                if (areDisplayGamutWarningsVisible)
                {
                    if (isOriginalDisplayGamutWarningVisible)
                    {
                        // The right angle sits at the square's top-left corner: (x, y), (x + leg,
                        // y), (x, y + leg). The segments are unstroked and the figure is closed,
                        // so only the fill appears.
                        var upperRightTriangle = new PathGeometry();
                        upperRightTriangle.Figures.Add(new PathFigure(
                                                          new Point(
                                                              xOffset, yOffset),
                                                          new PathSegmentCollection {
                                                      new LineSegment(new Point(xOffset + totalTriangleLegLength, yOffset), false),
                                                      new LineSegment(new Point(xOffset, yOffset + totalTriangleLegLength), false)
                                                  },
                                                          true));
                        // The icon is placed inward from the bounds' top-left corner by the margin
                        // on both axes.
                        Rect bounds = upperRightTriangle.Bounds;
                        Point imagePoint = bounds.Location;
                        imagePoint.Offset(imageMargin, imageMargin);
                        DrawOutOfGamutIndicator(drawingContext, imageHeightWidth, upperRightTriangle, imagePoint, _gamutDisplayImage);
                    }
                }
            }

            // With S as the selection size, the right angle sits at the top-right corner: (x + S −
            // leg, y), (x + S, y), (x + S, y + leg).
            if (isBridgedColorOutOfGamutForDisplay.IsTrue() & areDisplayGamutWarningsVisible)
            {
                var upperLeftTriangle = new PathGeometry();
                upperLeftTriangle.Figures.Add(new PathFigure(
                                                  new Point(
                                                      xOffset + selectionCellWidthHeight - totalTriangleLegLength, yOffset),
                                                  new PathSegmentCollection {
                                              new LineSegment(new Point(xOffset + selectionCellWidthHeight, yOffset), false),
                                              new LineSegment(new Point(xOffset + selectionCellWidthHeight, yOffset + totalTriangleLegLength), false)
                                          },
                                                  true));
                Rect bounds = upperLeftTriangle.Bounds;
                Point imagePoint = bounds.TopRight;
                // The icon moves left by the image width plus the margin and down by the margin,
                // so it sits inside the top-right corner.
                imagePoint.Offset(-imageHeightWidth - imageMargin, imageMargin);
                DrawOutOfGamutIndicator(drawingContext, imageHeightWidth, upperLeftTriangle, imagePoint, _gamutDisplayImage);
            }

            // The right angle sits at the bottom-right corner; this triangle uses the printer
            // image and is gated by the bridge-warning switch instead of the display one.
            if (isOutOfGamutForBridgedColor.IsTrue() & areBridgeGamutWarningsVisible)
            {
                var lowerLeftTriangle = new PathGeometry();
                lowerLeftTriangle.Figures.Add(new PathFigure(
                                                  new Point(
                                                      xOffset + selectionCellWidthHeight - totalTriangleLegLength,
                                                      yOffset + selectionCellWidthHeight),
                                                  new PathSegmentCollection {
                                              new LineSegment(new Point(xOffset + selectionCellWidthHeight, yOffset + selectionCellWidthHeight), false),
                                              new LineSegment(new Point(xOffset + selectionCellWidthHeight, yOffset + selectionCellWidthHeight - totalTriangleLegLength), false),
                                          },
                                                  true));
                Rect bounds = lowerLeftTriangle.Bounds;
                Point imagePoint = bounds.BottomRight;
                // The icon moves up and left by the image size plus the margin, so it stays inside
                // the bottom-right corner.
                imagePoint.Offset(-imageHeightWidth - imageMargin, -imageHeightWidth - imageMargin);
                DrawOutOfGamutIndicator(drawingContext, imageHeightWidth, lowerLeftTriangle, imagePoint, _gamutPrinterImage);
            }
        }

        /// <summary>
        /// Fills the triangle with the out-of-gamut brush and no outline, then draws the icon over
        /// it at reduced opacity.
        /// </summary>
        private void DrawOutOfGamutIndicator(DrawingContext drawingContext, double gamutImageWidthHeight, Geometry triangleGeometry, 
            Point imageOriginPoint, ImageSource gamutImage)
        {
            //Draw the colored triangle to show that the current color is out of gamut
            drawingContext.DrawGeometry(_outOfGamutIndicatorBrush, null, triangleGeometry);

            //Draw the image inside using an opacity, see comments above. 
            var gamutImageRect = new Rect(imageOriginPoint, new Size(gamutImageWidthHeight, gamutImageWidthHeight));
            // PushOpacity must be matched by the Pop below, or every later drawing on this context
            // would stay at half opacity.
            drawingContext.PushOpacity(GamutIndicatorOpacity);
            drawingContext.DrawImage(gamutImage, gamutImageRect);
            drawingContext.Pop();
        }

        /// <summary>
        /// Lays out the name directly below the cell and the optional category one line height
        /// lower, both left-aligned with the swatch. In the grid, with a swatch of 90 and a border
        /// of 6, margins of 5 + 5 put the text at x + 10, and the wrap width is 100 − 6 + 5 = 99.
        /// Text beyond the width or the maximum height is cut with an ellipsis.
        /// </summary>
        private void DrawColorNameAndCategory(DrawingContext drawingContext, double xOffset, double yOffset,
            double colorCellWidth, double colorCellHeight, double selectionCellWidthHeight, double colorWidthHeight, 
            string colorName, double colorNameFontSize, double colorCategoryFontSize, double colorNameMaxHeight, 
            Brush colorTextGrayscaleBrush, double virtualSelectionBorderWidth, string colorCategory, bool useLightColorSelectionBrush)
        {
            double selectionBoxMargin = (colorCellWidth - selectionCellWidthHeight) / 2;
            double colorBoxMargin = (selectionCellWidthHeight - colorWidthHeight) / 2;
            double totalMargin = selectionBoxMargin + colorBoxMargin;
            // The name uses the same white or black as the light or dark selection border, while
            // the category uses the style's grayscale brush.
            SolidColorBrush textSolidColorBrush = useLightColorSelectionBrush ? _lightSelectionBrush : _darkSelectionBrush;
            double wordWrapWidth = selectionCellWidthHeight - virtualSelectionBorderWidth  + (colorCellWidth - selectionCellWidthHeight) / 2;

            // A null name becomes empty so that FormattedText still receives a string.
            string wordWrappedColorName = colorName ?? string.Empty;
            var colorNameText = new FormattedText(wordWrappedColorName, Thread.CurrentThread.CurrentCulture, FlowDirection.LeftToRight, _colorNameTypeface, colorNameFontSize, textSolidColorBrush)
            {
                MaxTextWidth = wordWrapWidth,
                MaxTextHeight = colorNameMaxHeight,
                TextAlignment = TextAlignment.Left,
                Trimming = TextTrimming.CharacterEllipsis,
            };

            // yOffset + colorCellHeight is the bottom edge of the cell, so the name sits below the
            // swatch area.
            var drawPoint = new Point(xOffset + totalMargin, yOffset + colorCellHeight);
            drawingContext.DrawText(colorNameText, drawPoint);

            // A null category means no second line, which is how the caller turns categories off.
            if (colorCategory != null)
            {
                var colorCategoryText = new FormattedText(colorCategory, Thread.CurrentThread.CurrentCulture, FlowDirection.LeftToRight, _colorCategoryTypeface, colorCategoryFontSize, colorTextGrayscaleBrush)
                {
                    MaxTextWidth = wordWrapWidth,
                    MaxTextHeight = colorNameMaxHeight,
                    TextAlignment = TextAlignment.Left,
                    Trimming = TextTrimming.CharacterEllipsis,
                };

                // The name is capped at colorNameMaxHeight, so starting the category that far down
                // keeps the two lines from overlapping.
                var categoryDrawPoint = new Point(xOffset + totalMargin, yOffset + colorCellHeight + colorNameMaxHeight);
                drawingContext.DrawText(colorCategoryText, categoryDrawPoint);
            }
        }

        /// <summary>
        /// Draws a bar as wide as the selection border along the full cell height, at the left or
        /// right edge of the cell. When both flags are set, only the left bar is drawn.
        /// </summary>
        private void DropDropBars(DrawingContext drawingContext, double colorCellXOffset, double colorCellYOffset, double colorCellWidth,
            double colorCellHeight, double virtualSelectionBorderWidth, bool drawDropBarOnLeft, bool drawDropBarOnRight)
        {
            if (drawDropBarOnLeft)
            {
                drawingContext.DrawRectangle(_dropBarBrush, null, new Rect(colorCellXOffset, colorCellYOffset,
                    virtualSelectionBorderWidth, colorCellHeight));
            }
            else if (drawDropBarOnRight)
            {
                // The right bar starts at x + 110 − width, for example x + 104 for a width of 6.
                drawingContext.DrawRectangle(_dropBarBrush, null, new Rect(colorCellXOffset + colorCellWidth - virtualSelectionBorderWidth, colorCellYOffset,
                    virtualSelectionBorderWidth, colorCellHeight));
            }
        }

        /// <summary>
        /// Draws nothing unless drawSelectionBorder is set.
        /// </summary>
        private void DrawSelectionBorder(DrawingContext drawingContext, double xOffset, double yOffset,
            double colorCellWidth, double colorCellHeight, double selectionCellWidthHeight, double virtualSelectionBorderWidth,
            double cornerRadius, SelectionBorderStyles selectionBorderStyle, bool drawSelectionBorder)
        {
            if (drawSelectionBorder)
            {
                double selectionBoxMargin = (colorCellWidth -selectionCellWidthHeight) / 2;
                double selectionBoxMarginY = (colorCellHeight - selectionCellWidthHeight) / 2;                
                // The rectangle is inset by half the pen width because WPF centers strokes on the
                // geometry, so the stroke's outer edge lands on the selection square. In the grid
                // with a width of 6, the rectangle is (x + 8, y + 3, 94, 94) and the stroke covers
                // x + 5 to x + 105.
                var selectionRectangle = new Rect(xOffset + selectionBoxMargin + virtualSelectionBorderWidth / 2,
                                                  yOffset + selectionBoxMarginY + virtualSelectionBorderWidth / 2,
                                                  selectionCellWidthHeight - virtualSelectionBorderWidth, selectionCellWidthHeight - virtualSelectionBorderWidth);
                Brush brush = GetSelectionBrushToUse(selectionBorderStyle);
                // A new frozen pen is made on each call because the width comes from the caller.
                var pen = CreatePen(brush, virtualSelectionBorderWidth);
                drawingContext.DrawRoundedRectangle(null, pen, selectionRectangle, cornerRadius, cornerRadius);
            }
        }

        /// <summary>
        /// Maps the four border styles to their brushes; any other value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private SolidColorBrush GetSelectionBrushToUse(SelectionBorderStyles selectionBorderStyle)
        {
            SolidColorBrush selectionBrushToUse;
            switch (selectionBorderStyle)
            {
                case SelectionBorderStyles.LightColorWithFocus:
                    selectionBrushToUse = _lightSelectionBrush;
                    break;
                case SelectionBorderStyles.LightColorNoFocus:
                    selectionBrushToUse = _lightSelectionNoFocusBrush;
                    break;
                case SelectionBorderStyles.DarkColorWithFocus:
                    selectionBrushToUse = _darkSelectionBrush;
                    break;
                case SelectionBorderStyles.DarkColorNoFocus:
                    selectionBrushToUse = _darkSelectionNoFocusBrush;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("selectionBorderStyle");
            }
            return selectionBrushToUse;
        }

        /// <summary>
        /// Centers the selection square in the cell and the swatch in that square horizontally, but
        /// vertically applies only the swatch margin. In the grid with a swatch of 90, the x margin
        /// is 5 + 5 = 10 and the y margin is 5, giving (x + 10, y + 5, 90, 90).
        /// </summary>
        private static void DrawColorRectangleInGrid(DrawingContext drawingContext, Brush fillBrush, double colorCellXOffset, double colorCellYOffset, double colorCellWidth,
                                              double selectionCellWidthHeight, double colorWidthHeight, double cornerRadius, Brush bridgeToBrush, double virtualSelectionBorderWidth)
        {
            double selectionBoxMargin = (colorCellWidth - selectionCellWidthHeight) / 2;
            double colorBoxMargin = (selectionCellWidthHeight - colorWidthHeight) / 2;
            double totalMargin = selectionBoxMargin + colorBoxMargin;

            var rectangle = new Rect(colorCellXOffset + totalMargin, colorCellYOffset + colorBoxMargin, colorWidthHeight,
                              colorWidthHeight);

            // With no brushes at all, only a white outline is drawn, using
            // virtualSelectionBorderWidth as its thickness.
            if (bridgeToBrush == null && fillBrush == null)
            {
                var pen = CreatePen(Brushes.White, virtualSelectionBorderWidth);
                drawingContext.DrawRoundedRectangle(null, pen, rectangle, cornerRadius, cornerRadius);
            }
            else
            {
                // A white rounded tile goes down first, and the color is then drawn over it as a
                // square-cornered rectangle shortened by cornerRadius at the top and bottom,
                // leaving rounded white bands above and below.
                drawingContext.DrawRoundedRectangle(Brushes.White, null, rectangle, cornerRadius, cornerRadius);

                if (bridgeToBrush == null)
                {
                    // For a swatch of 90 and a radius of 10, this is a 90 by 70 fill starting 10
                    // down. The radius must not exceed half the swatch size, since Rect rejects a
                    // negative height.
                    var fillColorRectangle = new Rect(colorCellXOffset + totalMargin, colorCellYOffset + colorBoxMargin + cornerRadius, 
                        colorWidthHeight, colorWidthHeight - cornerRadius * 2);
                    drawingContext.DrawRectangle(fillBrush, null, fillColorRectangle);
                }
                else
                {
                    // With a bridge color, the fill takes the left half and the bridge color the
                    // right half, for example two strips 45 wide for a 90 swatch.
                    double bridgeRectHeightWidth = colorWidthHeight / 2;

                    var fillColorRectangle = new Rect(colorCellXOffset + totalMargin, colorCellYOffset + colorBoxMargin + cornerRadius,
                        bridgeRectHeightWidth, colorWidthHeight - cornerRadius * 2);
                    drawingContext.DrawRectangle(fillBrush, null, fillColorRectangle);

                    var bridgeToColorRectangle = new Rect(colorCellXOffset + totalMargin + bridgeRectHeightWidth, colorCellYOffset + colorBoxMargin + cornerRadius,
                        bridgeRectHeightWidth, colorWidthHeight - cornerRadius * 2);
                    drawingContext.DrawRectangle(bridgeToBrush, null, bridgeToColorRectangle);
                }
            }
        }

        /// <summary>
        /// Draws the number in 20-point bold white on a gray rounded badge whose lower-right corner
        /// is at (95, 95) from the offset, which is the swatch's lower-right corner in DrawColor.
        /// The badge is sized to the measured text, so a wider number grows leftward and upward: a
        /// width w starts at 95 − w.
        /// </summary>
        private void DrawColorNumber(DrawingContext drawingContext, double xOffset, double yOffset, int colorNumber)
        {
            var numberText = new FormattedText(colorNumber.ToString(), Thread.CurrentThread.CurrentCulture, FlowDirection.LeftToRight, _numberTypeface, 20, _colorNumberBrush);
            var textPoint = new Point(PreferredColorWidthHeight + ColorNumberMargin - numberText.Width + xOffset, PreferredColorWidthHeight + ColorNumberMargin - numberText.Height + yOffset);
            // The background is drawn before the text so the digits stay on top.
            drawingContext.DrawRoundedRectangle(_colorNumberBackgroundBrush, _colorNumberBackgroundPen, new Rect(textPoint, new Size(numberText.Width, numberText.Height)), 2, 2);
            drawingContext.DrawText(numberText, textPoint);
        }

        /// <summary>
        /// Centers the localized prompt in the given area, with a gray rounded box padded 8 left
        /// and right and 4 top and bottom behind it. Height comes before width in the parameter
        /// list.
        /// </summary>
        public void DrawAddColorsPrompt(DrawingContext drawingContext, double actualHeight, double actualWidth)
        {
            var promptText = new FormattedText(Resources.ColorPainter_Drag_Colors_Here, Thread.CurrentThread.CurrentCulture, FlowDirection.LeftToRight, _promptTypeface, 25, _colorNumberBrush);
            var textPoint = new Point(actualWidth / 2 - promptText.Width / 2, actualHeight / 2 - promptText.Height / 2);
            var backgroundPoint = new Point(textPoint.X - 8, textPoint.Y - 4);
            drawingContext.DrawRoundedRectangle(_colorNumberBackgroundBrush, _colorNumberBackgroundPen, new Rect(backgroundPoint, new Size(promptText.Width + 16, promptText.Height + 8)), 4, 4);
            drawingContext.DrawText(promptText, textPoint);
        }

        /// <summary>
        /// Returns a box with a 1-pixel white border whose background is the system info brush
        /// looked up in the application's resources; if no Brush is found, the background stays
        /// null. The label starts empty, either as the direct child or wrapped in a horizontal
        /// StackPanel.
        /// </summary>
        public Border CreateToolTipBorder(bool placeLabelIntoStackPanel)
        {
            var backgroundBrush = Application.Current.TryFindResource(SystemColors.InfoBrushKey) as Brush;
            var border = new Border
            {
                Background = backgroundBrush,
                BorderBrush = Brushes.White,
                BorderThickness = new Thickness(1),
                SnapsToDevicePixels = true
            };
            var label = new Label { Margin = new Thickness(4, 2, 4, 2) };
            if (placeLabelIntoStackPanel)
            {
                var stackPanel = new StackPanel { Orientation = Orientation.Horizontal };
                stackPanel.Children.Add(label);
                border.Child = stackPanel;
            }
            else
            {
                border.Child = label;
            }
            return border;
        }
    }
}
