/*
 * Shows a colour list as a ring of translucent pages turning around an axle, drawn with OpenGL
 * through OpenTK, plus a row of page selector boxes in a flat overlay. CreateListOfPages groups
 * consecutive colours that share a page name into PageInfo records with row and column labels.
 * CalculatePagePositions then gives each page an angle and a depth, and DrawColorPages draws the
 * pages in depth order with their paint chips. Page changes go through FlipToPage, which sets a
 * target index and starts a timer; each tick advances a step counter until the front page has
 * moved one place, repeating until the front page is the target. Mouse handling finds selector
 * boxes by a reserved alpha value in the colour read back under the pointer, and passes chip moves
 * and clicks to the base class only while no flip is running.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using System.ComponentModel;
using System.Xml.Serialization;

namespace ColorPickerLib
{
    /// <summary>
    /// Two page indices drive all motion: _selectedPageIndex is the page currently at angle zero
    /// and _desiredPageIndex is where a flip should end; mouse handling treats their equality as
    /// meaning no flip is in progress.
    /// </summary>
    [ToolboxItem(true)]
    public  class ColorPickerPaged : ColorPickerControlBase
    {
        #region private data
        


        /// <summary>
        /// Angle in degrees between the front page and the page before it; the remaining 250
        /// degrees are split evenly among the other gaps.
        /// </summary>
        private double _gapBetweenSelectedPageAndPrevious = 110;

        /// <summary>
        /// Ticks for the current single-page step; CalculatePagePositions resets it on every call
        /// from the distance still left to the target.
        /// </summary>
        private int _animationNSteps = SlowAnimationSteps;
        
        /// <summary>
        /// +1 (Forwards) or -1 (Backwards), taken from the sign of the shortest signed distance
        /// between the front page and the target.
        /// </summary>
        private int _animationDirection = 1;

        private double _selectedPageAnimationRotation = 0;
        /// <summary>
        /// Page currently at the front; it moves by exactly one page at the end of each animation
        /// step and is reset to zero when pages are rebuilt.
        /// </summary>
        private int _selectedPageIndex = 0;
        /// <summary>
        /// Page the running flip is heading for; this is what SelectedPageIndex reports.
        /// </summary>
        private int _desiredPageIndex = 0;
        /// <summary>
        /// Ticks completed in the current single-page step, from 0 up to _animationNSteps; the
        /// ratio counter / steps drives every page's angle offset.
        /// </summary>
        private int _animationStepCounter = 0;
        /// <summary>
        /// Index in _listOfPages of the selector box under the mouse, or -1 when the mouse is over
        /// none.
        /// </summary>
        private int _pageHoverIndex = -1;
        /// <summary>
        /// Pages in colour-list order; null until the colour list is first turned into pages.
        /// </summary>
        private List<PageInfo> _listOfPages;
        /// <summary>
        /// Holds the same PageInfo objects as _listOfPages, reordered by ascending Depth each time
        /// positions are computed; DrawColorPages draws in this order.
        /// </summary>
        private List<PageInfo> _listOfDepthSortedPages;

        /// <summary>
        /// Ticks per page, chosen from the distance to the target: more than 4 pages away uses 2,
        /// exactly 4 uses 5, and 3 or fewer uses 10, so long jumps start fast and slow down near
        /// the end.
        /// </summary>
        private const int FastAnimationSteps = 2;
        private const int MediumAnimationSteps = 5;
        private const int SlowAnimationSteps = 10;
        private const double AnimationIncrement = 0.1; // 10 steps to completely rotate one page to the next
        private const int AnimationTimerInterval = 5; // ms; 200 frames per second required for smooth animation

        private const int Forwards = 1;
        private const int Backwards = -1;
        /// <summary>
        /// Alpha written by the page selector boxes; OnMouseMove treats a picked pixel with this
        /// alpha as a selector box rather than a paint chip.
        /// </summary>
        private const Byte PageChipAlpha = 254;
        
        private Color _selectedPaintChipBorderColor = Color.Black;

        private Color _solidPageColor = Color.White;
        /// <summary>
        /// Alpha of the page at angle zero; pages fade from this value to _transparentPageAlpha as
        /// they leave the front wedge.
        /// </summary>
        private Byte _solidPageAlpha = 222;
        private Byte _transparentPageAlpha = 12;

        private Color _textColor = Color.Black;
        private Color _borderColor = Color.Gray;

        private Color _pageHolderColor = Color.DarkGray;

        /// <summary>
        /// Grid size used for every page's width and height; CalculateRowAndColumns replaces these
        /// defaults with the largest counts found over all pages.
        /// </summary>
        private int _NColumns = 8;
        private int _NRows = 8;


        /// <summary>
        /// Drives the flip animation; FlipToPage enables it, and AnimatePageFlip stops it once the
        /// front page reaches the target.
        /// </summary>
        private Timer _animationTimer;

        #endregion

        #region Public Methods

        #region constructors/destructors

        /// <summary>
        /// Sets a fixed camera view and square paint chips and turns off user pan, tilt and zoom;
        /// the timer starts disabled, and the page list stays null until OnColorListChanged builds
        /// it.
        /// </summary>
        public ColorPickerPaged() : base()
        {
            _paintChipStyle = PaintChipStyle.SquareFace;

            _animationTimer = new Timer();
            _animationTimer.Interval = AnimationTimerInterval;
            _animationTimer.Enabled = false;
            _animationTimer.Tick += new EventHandler(animationTimer_Tick);

            
            TiltRotation = 4;
            SpinRotation = 0;
            XPan = -23.4;
            YPan = -31.0;
            ZoomFactor = 0;
            ViewPortHeight = 66;
            TileSize = 4;
            BackColor = Color.Black;

            _listOfDepthSortedPages = new List<PageInfo>();

            EnablePanTiltAndZoom = false;

            DontDrawPaintChipsOnHiddenPages = false;
            ShowPageHolder = true;
            EnableRoundedPaintChips = false;
            EnablePageBackground = true;
            JustDrawPages = false;

        }

        #endregion


        #region public properties

        [Category("Selection")]
        public int SelectedPageIndex
        {
            // Returns the target of a running flip rather than the page now in front, so the new
            // value shows as soon as a flip starts.
            get
            {
                return _desiredPageIndex;
            }
            // With no pages yet, the front index is reset to zero and the target is left alone;
            // otherwise a different value starts an animated flip and the same value does nothing.
            set
            {
                bool changed = value != _desiredPageIndex;
                if (_listOfPages == null)
                {
                    _selectedPageIndex = 0;
                    return;
                }

                if (changed)
                {
                    FlipToPage(value);
                }

            }
        }

        [Category("Misc")]
        public int PageCount
        {
            // Zero both before pages are built and when the colour list produced none.
            get
            {
                if (_listOfPages == null)
                {
                    return 0;
                }

                return _listOfPages.Count;
            }
        }

        public bool DontDrawPaintChipsOnHiddenPages { get; set; }
        public bool ShowPageHolder { get; set; }
        public bool EnableRoundedPaintChips { get; set; }
        public bool EnablePageBackground { get; set; }
        public bool JustDrawPages { get; set; }

        /// <summary>
        /// Alpha of the front page; setting it repaints.
        /// </summary>
        public Byte SelectedPageTransparency
        {
            get
            {
                return _solidPageAlpha;
            }
            set
            {
                _solidPageAlpha = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Alpha of pages outside the front wedge; setting it repaints.
        /// </summary>
        public Byte PageTransparency
        {
            get
            {
                return _transparentPageAlpha;
            }
            set
            {
                _transparentPageAlpha = value;
                Invalidate();
            }
        }


        /// <summary>
        /// Exposes the tick counter of the current step; setting it recomputes angles and repaints,
        /// so a value between 0 and the step count shows a page part-way through its turn.
        /// </summary>
        public int SelectedPageAnimationRotation
        {
            get
            {
                return _animationStepCounter;
            }
            set
            {
                _animationStepCounter = value;
                CalculatePagePositions();
                Invalidate();
            }
        }

        #endregion
        #region Events

        /// <summary>
        /// Raised with null event data at the end of every single-page step, after the front index
        /// has moved, so a flip across three pages raises it three times.
        /// </summary>
        public event EventHandler SelectedPageIndexChanged;

        #endregion Events

        #endregion

        #region Private Methods

        #region shortest rotation algorithm

        /// <summary>
        /// Signed number of one-page steps around a ring of nPages: positive means forwards,
        /// negative means backwards, and ties go backwards. With 8 pages, from 6 to 1 the forward
        /// wrap is 1+8-6 = 3 against 5 direct, giving +3; from 1 to 6 the backward wrap is 1+8-6 =
        /// 3 against 5, giving -3; from 0 to 4 both are 4 and the strict comparison gives -4.
        /// </summary>
        private int ShortestDistanceToPage(int fromPage, int toPage, int nPages)
        {
            int shortestDistance = 0;
            if (fromPage == toPage)
            {
                shortestDistance = 0;
            }
            else if (fromPage < toPage)
            {
                int wrappingBackDistance = fromPage + nPages - toPage;
                int usualDistance = toPage - fromPage;

                if (usualDistance < wrappingBackDistance)
                {
                    shortestDistance = usualDistance;
                }
                else
                {
                    shortestDistance = -wrappingBackDistance;
                }
            }
            else
            {
                int wrappingForwardsDistance = toPage + nPages - fromPage;
                int usualDistance = fromPage - toPage;
                if (wrappingForwardsDistance < usualDistance)
                {
                    shortestDistance = wrappingForwardsDistance;
                }
                else
                {
                    shortestDistance = -usualDistance;
                }
            }

            return shortestDistance;
        }
        #endregion

        #region performance test

        /// <summary>
        /// Draws 100 frames back to back and returns the total elapsed milliseconds from
        /// Environment.TickCount for all of them, not the time per frame.
        /// </summary>
        public int PerformanceTest()
        {
            const int nFrames = 100;

            int ms_before = Environment.TickCount;

            for (int i = 0; i < nFrames; i++)
            {
                DrawFrame();
            }
            int ms_after = Environment.TickCount;

            int millisecondsPerFrame = ms_after - ms_before;

            string stats = string.Format("PerformanceTest() time = {0}ms DontDrawPaintChipsOnHiddenPages={1} ShowPageHolder={2}",
                millisecondsPerFrame,
                DontDrawPaintChipsOnHiddenPages,
                ShowPageHolder);

            return millisecondsPerFrame;

        }

        #endregion

        /// <summary>
        /// Draws the page ring first and then, unless JustDrawPages is set, the selector overlay;
        /// the overlay loads an identity modelview and its own orthographic projection, so it has
        /// to come last.
        /// </summary>
        public override void DrawFrame()
        {

            DrawColorPages();
            if (!JustDrawPages)
            {
                DrawPageSelectorControl();
            }
        }

        #region set the positions of the pages

        /// <summary>
        /// Gives every page an angle and a depth for the current animation step, and picks that
        /// step's direction and tick count from the distance still left. The page at offset i from
        /// the front sits at i times the even spacing. During a forwards step every page slides
        /// back by the same fraction of one spacing while the front page swings back across the
        /// gap, so at the end the next page is at zero and the old front page is last. A backwards
        /// step moves the last page forward across the gap instead.
        /// </summary>
        private void CalculatePagePositions()
        {
            if (_listOfPages == null) { return; }
            // The spacing divisor is clamped to 1 for a single page; with 8 pages the spacing is
            // (360 - 110) / 7, about 35.7 degrees, so the last page sits at 250.
            int numberOfPages = _listOfPages.Count;

            // full circle, 360 degrees, wrapping back to zero
            double pageFraction = (360 - _gapBetweenSelectedPageAndPrevious) / Math.Max(1, numberOfPages - 1);

            double cumulativeAngle = 0;

            // Calculate angles and depth for each page

            // rightmost point
            const double boxWidth = 50;
            const double boxHeight = 40;

            double right = 4;
            double top = 0;

            // A point on the page face whose eye-space z after each page's turn becomes that
            // page's sort depth; its w of zero means only the rotation part of the modelview
            // affects it, not the translation.
            Vector4 testPoint = new Vector4((float)(right + boxWidth/2), (float)(top + boxHeight/2), 0, 0);

            // Recomputed on every tick, so direction and speed follow the distance still left;
            // with 12 pages and a target 6 away, the steps at 6 and 5 left take 2 ticks each, the
            // step at 4 takes 5, and the last three take 10 each.
            int shortestDistanceToDesiredPage = ShortestDistanceToPage(_selectedPageIndex, _desiredPageIndex, numberOfPages);

            _animationDirection = shortestDistanceToDesiredPage >= 0 ? Forwards : Backwards;

            if (Math.Abs(shortestDistanceToDesiredPage) > 4)
            {
                _animationNSteps = FastAnimationSteps;
            }
            else if (Math.Abs(shortestDistanceToDesiredPage) > 3)
            {
                _animationNSteps = MediumAnimationSteps;
            }
            else
            {
                _animationNSteps = SlowAnimationSteps;
            }


            // Each page's rotations are pushed and popped below, so reading the modelview gives
            // the current view combined with only that page's turn.
            GL.MatrixMode(MatrixMode.Modelview);

            // Forwards moves offset 0, the front page, across the gap; backwards moves offset n-1,
            // the last page.
            int pageIndexToBeMoved = _animationDirection == Forwards ? 0 : numberOfPages - 1;

            for (int i = 0; i < numberOfPages; i++)
            {
                cumulativeAngle = i * pageFraction;

                double animationAngleDelta = 0;

                // 0 at the start of a step and 1 at its end; at 3 of 10 ticks it is 0.3, turning
                // each ordinary page 0.3 of a spacing, about 10.7 degrees with 8 pages.
                double fractionOfPageRotationAlreadyComplete = (double)_animationStepCounter / (double)_animationNSteps;

                if (i == pageIndexToBeMoved)
                {
                    // Forwards gives a negative delta, such as -0.3 * 110 = -33 degrees; backwards
                    // gives a positive delta, capped at the gap so the last page stops at 360, the
                    // same place as zero.
                    animationAngleDelta = -_animationDirection * fractionOfPageRotationAlreadyComplete * _gapBetweenSelectedPageAndPrevious;
                    if (animationAngleDelta > _gapBetweenSelectedPageAndPrevious)
                    {
                        animationAngleDelta = _gapBetweenSelectedPageAndPrevious;
                    }
                }
                else
                {
                    animationAngleDelta = -_animationDirection * fractionOfPageRotationAlreadyComplete * pageFraction;
                }

                cumulativeAngle += animationAngleDelta;
                cumulativeAngle = UT.NormalizedMod(cumulativeAngle, 360);

                GL.PushMatrix();

                // Stands the page upright about the X axis, then turns it about the axle by its
                // angle.
                GL.Rotate(90, 1, 0, 0);
                GL.Rotate(cumulativeAngle, 0, 1, 0);


                Matrix4 mvMatrix;
                GL.GetFloat(GetPName.ModelviewMatrix, out mvMatrix);

                Vector4 transformedTestPoint = Vector4.Transform(testPoint, mvMatrix);

                double bottomRightZ = transformedTestPoint.Z;

                GL.PopMatrix();

                // i counts from the front page, so offset i belongs to page (front + i) mod n;
                // with 8 pages and front page 6, offset 3 is page 1.
                int pageIndex = (_selectedPageIndex + i) % numberOfPages;
                _listOfPages[pageIndex].PageAngle = cumulativeAngle;
                _listOfPages[pageIndex].Depth = bottomRightZ;
            }


            // Both lists share the same PageInfo objects, so the angles and depths just set are
            // what gets sorted.
            _listOfDepthSortedPages.Clear();
            for (int j = 0; j < numberOfPages; j++)
            {
                _listOfDepthSortedPages.Add(_listOfPages[j]);
            }

            _listOfDepthSortedPages.Sort(delegate(PageInfo a0,
                PageInfo a1)
            {
                return a0.Depth.CompareTo(a1.Depth);
            }
            );
        }



        #endregion

        #region draw color pages

        /// <summary>
        /// Sets up blending, smoothing and depth testing, can draw the axle and platforms as a lit
        /// solid, then draws each page in depth order with lighting off: a translucent face, labels
        /// on pages near the front, and the paint chips as flat rectangles. All placement is in
        /// page-local units built from _tileSize and the grid size.
        /// </summary>
        public void DrawColorPages()
        {

            double axleRadius = 2.2;
            double tileOutwardGapPercentage = 1.2;

            if (_listOfPages == null) { return; }
            MakeCurrent();

            // The contrasting colour for white is used for the border around the selected chip.
            Color textColor = Color.FromArgb(255, 255, 255);

            byte whiteR;
            byte whiteG;
            byte whiteB;
            ContrastingColorWhiteBlack(textColor.R,
                textColor.G,
                textColor.B,
                out whiteR,
                out whiteG,
                out whiteB);

            GL.ClearColor(BackColor);
            GL.Enable(EnableCap.DepthTest);
            GL.ColorMask(true, true, true, true);


            GL.Enable(EnableCap.LineSmooth);
            GL.Enable(EnableCap.Blend);
            // Alpha blending is needed because page faces are translucent; with blending, the
            // order from the depth sort decides how pages show through one another.
            GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
            GL.Hint(HintTarget.LineSmoothHint, HintMode.DontCare);

            GL.Enable(EnableCap.PolygonSmooth);
            GL.Hint(HintTarget.PointSmoothHint, HintMode.Nicest);


            GL.MatrixMode(MatrixMode.Modelview);

            Matrix4 mvMatrix;
            GL.GetFloat(GetPName.ModelviewMatrix, out mvMatrix);

            int numberOfPages = _listOfPages.Count;


            double pageFraction = (360 - _gapBetweenSelectedPageAndPrevious) / Math.Max(1, numberOfPages - 1);

            // geometry constants
            double borderRadius = _tileSize * 2;
            double bottomPad = _tileSize * 1.5;
            double rightPad = _tileSize * 1.5;
            double leftPad = _tileSize * 0.5;

            double tilePitch = _tileSize * tileOutwardGapPercentage;

            // With tile size 4 and an 8 by 8 grid: pitch 4.8, page width 8*4.8 + 6 + 2 = 46.4,
            // page height 8*4.8 + 8 + 6 = 52.4.
            double pageWidth = (_NColumns * tilePitch) + (rightPad + leftPad);

            double pageHeight = (_NRows * tilePitch) + (borderRadius + bottomPad);

            // This also clears ShowPageHolder, and the holder stays hidden after JustDrawPages is
            // cleared unless ShowPageHolder is set again.
            if (JustDrawPages)
            {
                ShowPageHolder = false;
            }


            if (ShowPageHolder)
            {
                SetupLightingForPageHolder();
                byte pageHolderIntensity = 45;
                Color pageHolderColor = Color.FromArgb(255, pageHolderIntensity, pageHolderIntensity, pageHolderIntensity);
                double platformHeight = pageHeight * 0.05;

                double cylinderRadius = axleRadius;

                double bottomPlatformRadiusMM = pageWidth * 0.25;
                double topCapRadiusMM = pageWidth * 0.5;

                GL.Color4(pageHolderColor.R, pageHolderColor.G, pageHolderColor.B, (byte)255);

                // Profile turned about the axle: a disc of half the page width between
                // -platformHeight and 0, the axle up to page height, then a disc of a quarter page
                // width with a 0.2 bevel on its outer edge.
                double[,] pathCoordinates = new double[,] { 
                    { topCapRadiusMM, -platformHeight }, 
                    { topCapRadiusMM, 0.0 }, 
                    { cylinderRadius, 0.0 }, 
                    { cylinderRadius, pageHeight },
                    { bottomPlatformRadiusMM, pageHeight }, 
                    { bottomPlatformRadiusMM, pageHeight + platformHeight - 0.2 },
                    { bottomPlatformRadiusMM - 0.2, pageHeight + platformHeight }  
                };
                Solids.DrawSurfaceOfRevolution(0, 0, 0.0, pathCoordinates, true);
            }

            // Pages, labels and chips are drawn unlit in their own colours; without this, the
            // holder's lighting and face culling would shade them or hide the back faces of turned
            // pages.
            GL.Disable(EnableCap.Lighting);
            GL.Disable(EnableCap.CullFace);

            // Angles and depth order are refreshed on every frame, not only on timer ticks.
            CalculatePagePositions();

            for (int pi = 0; pi < numberOfPages; pi++)
            {
                int pageInfoIndex = (_selectedPageIndex + pi) % numberOfPages;


                // Pages are drawn in depth order, so pageInfo comes from the sorted list and not
                // from the ring position.
                PageInfo pageInfo = _listOfDepthSortedPages[pi];

                double pageAngle = pageInfo.PageAngle;
                double currentDepth = pageInfo.Depth;
                string pageName = pageInfo.PageName;


                GL.PushMatrix();

                GL.Rotate(90, 1, 0, 0);
                GL.Rotate(pageAngle, 0, 1, 0);
                GL.GetFloat(GetPName.ModelviewMatrix, out mvMatrix);

                Vector4 row2 = mvMatrix.Row2;

                // Row2 of the OpenTK modelview is the page's local z axis in eye space; its z sign
                // shows which side of the page faces positive eye z, and chips and labels are
                // offset 0.05 toward that side.
                bool normal = row2.Z > 0;

                double zOffset = 0.05;

                double pageDepth = normal ? zOffset : -zOffset;
                double pageXOffset = 0;

                GL.LineWidth(1);

                Color pageColor = _solidPageColor;

                // The page at exactly zero gets the solid alpha. A page in the gap wedge fades
                // from solid at 360 to transparent at 250 degrees, and one within the first
                // spacing fades from solid at 0 to transparent at the spacing. Every other page
                // keeps the transparent alpha. The interpolated value is used only when
                // LinearInterpolate returns true.
                Byte alpha = _transparentPageAlpha;
                if (pageAngle == 0)
                {
                    alpha = _solidPageAlpha;
                }
                else if (pageAngle > (360 - _gapBetweenSelectedPageAndPrevious))
                {
                    double A0;
                    bool found = UT.LinearInterpolate(pageAngle, 360,
                        _solidPageAlpha, 360 - _gapBetweenSelectedPageAndPrevious,
                        _transparentPageAlpha,
                       out A0);

                    if (found)
                    {
                        alpha = (Byte)A0;
                    }
                }
                else if (pageAngle < pageFraction)
                {
                    double A0;
                    bool found = UT.LinearInterpolate(pageAngle, 0,
                        _solidPageAlpha,
                        pageFraction,
                        _transparentPageAlpha, out A0);
                    if (found)
                    {
                        alpha = (Byte)A0;
                    }
                }

                Color fillColor = Color.FromArgb(alpha, pageColor.R, pageColor.G, pageColor.B);


                if (EnablePageBackground)
                {
                    // draw the page
                    double zHeight = pageHeight * 0.05;
                    UT.DrawPage(axleRadius,
                        pageXOffset,
                        pageWidth,
                        pageHeight,
                        zHeight,
                        fillColor,
                        _borderColor);
                }

                // showEdge holds only for pages in the front wedge, inside the first spacing or
                // past 250 degrees; only those get names, row and column numbers, and rounded
                // chips when rounding is enabled.
                double normalizedAngle = (pageAngle + 360) % 360;

                bool showEdge = normalizedAngle < pageFraction || normalizedAngle > (360 - _gapBetweenSelectedPageAndPrevious);

                // Compares against the front index, so the page leaving the front during a step
                // still counts as selected until the step completes.
                bool isSelectedPage = pageInfo.PageIndex == _selectedPageIndex;

                double pageNameSize = 1;

                double pageNameXOffset = 10;
                double pageNameYOffset = 5;
                double pageNameTextDepth = 0.6;

                if (showEdge)
                {

                    GL.PushMatrix();

                    // The page name sits near the outer top corner, 10 units in from the edge and
                    // 5 down; the front page's name uses bitmap text and the others use outline
                    // text.
                    GL.Translate(axleRadius + pageWidth - pageNameXOffset,
                        pageHeight - pageNameYOffset, pageDepth);

                    if (isSelectedPage)
                    {
                        _textPrinter.TextOut_Bitmap(pageName, _textColor);
                    }
                    else
                    {
                        _textPrinter.TextOut_Outline(pageName, _textColor);
                    }

                    GL.PopMatrix();

                    pageNameTextDepth = 0.6;

                    for (int rowEdgeIndex = 0; rowEdgeIndex < pageInfo.RowNumbers.Count; ++rowEdgeIndex)
                    {
                        // Row numbers run up the axle side of the grid, one per pitch and 0.3 of a
                        // pitch above each row's start; column numbers run half a pitch below the
                        // first row.
                        double rowEdgeX = axleRadius + rightPad - rightPad * 0.4;
                        double rowEdgeY = borderRadius + rowEdgeIndex * tilePitch + tilePitch * 0.3;
                        _textPrinter.TextOut_Outline(rowEdgeX, rowEdgeY, pageDepth, pageInfo.RowNumbers[rowEdgeIndex].ToString(), _textColor, pageNameTextDepth);
                    }

                    for (int colEdgeIndex = 0; colEdgeIndex < pageInfo.ColumnNumbers.Count; colEdgeIndex++)
                    {
                        double colEdgeX = axleRadius + rightPad + colEdgeIndex * tilePitch + tilePitch * 0.3;
                        double colEdgeY = borderRadius - (tilePitch * 0.5);
                        _textPrinter.TextOut_Outline(colEdgeX, colEdgeY, pageDepth, pageInfo.ColumnNumbers[colEdgeIndex].ToString(), _textColor, pageNameTextDepth);
                    }
                }

                bool drawThePaintChips = true;

                if (DontDrawPaintChipsOnHiddenPages && !showEdge)
                {
                    drawThePaintChips = false;
                }

                if (JustDrawPages)
                {
                    drawThePaintChips = false;
                }

                // now draw all the tiles colors
                if (drawThePaintChips)
                {
                    List<ColorInfo> pageChipList = pageInfo.ListOfPaintChipsOnThisPage;
                    foreach (ColorInfo pageColorInfo in pageChipList)
                    {
                        // Grid position comes from the chip's value and chroma looked up in the
                        // page's label lists; a value or chroma missing from those lists gives -1,
                        // which places the chip one pitch before the first row or column.
                        int rowIndex = pageInfo.RowNumbers.IndexOf(pageColorInfo.Value);
                        int colIndex = pageInfo.ColumnNumbers.IndexOf(pageColorInfo.Chroma);

                        double chipX = colIndex * tilePitch;
                        chipX += axleRadius + rightPad;

                        double chipY = borderRadius + rowIndex * tilePitch;

                        // The hovered chip grows by 20% about its centre: with tile size 4, l0 =
                        // (4.8 - 4) / 2 = 0.4, so the corner moves 0.4 down and left and the chip
                        // becomes 4.8 wide.
                        double tileSizeFactor = pageColorInfo.Index == _hoverIndex ? 1.2 : 1;

                        double l0 = (tileSizeFactor * _tileSize - _tileSize) / 2;
                        double chipBottomLeftX = chipX - l0;
                        double chipBottomLeftY = chipY - l0;

                        double chipWidth = tileSizeFactor * _tileSize;
                        double chipHeight = chipWidth;

                        double cornerFraction = 0.1;
                        double cornerRadius = chipWidth * cornerFraction;

                        // The border band is 5% of the tile on each side, 0.2 with tile size 4;
                        // the border's corner radius grows by the same amount so it follows the
                        // chip's corners.
                        double halfBorder = _tileSize * 0.05;

                        double cornerRadiusForHighlightsPlusBorder = cornerRadius + halfBorder;

                        // Corners stay square on pages away from the front and whenever rounding
                        // is off.
                        if (!showEdge || !EnableRoundedPaintChips)
                        {
                            cornerRadiusForHighlightsPlusBorder = 0;
                            cornerRadius = 0;
                        }

                        // For the selected chip, a contrasting rectangle is drawn first at half
                        // the face offset, then the chip at the full offset, so the chip covers
                        // all of it except the border band.
                        if (pageColorInfo.Index == _selectedIndex)
                        {
                            // first write a white border
                            GL.Color4(whiteR, whiteG, whiteB, (byte)255);
                            UT.DrawFilledRectangleWithRoundedCorners(
                                chipBottomLeftX - halfBorder,
                                chipBottomLeftY - halfBorder,
                                pageDepth / 2.0,
                               chipWidth + 2.0 * halfBorder,
                               chipHeight + 2.0 * halfBorder,
                               cornerRadiusForHighlightsPlusBorder);

                            // now write the chip
                            GL.Color4((byte)((pageColorInfo.R) & 255),
                                (byte)((pageColorInfo.G) & 255),
                                (byte)((pageColorInfo.B) & 255), (byte)255);
                            UT.DrawFilledRectangleWithRoundedCorners(
                                chipBottomLeftX,
                                chipBottomLeftY,
                                pageDepth, chipWidth, chipHeight, cornerRadius);
                        }
                        else
                        {

                            // Masking keeps each channel in byte range before the cast.
                            GL.Color4((byte)((pageColorInfo.R) & 255),
                                (byte)((pageColorInfo.G) & 255),
                                (byte)((pageColorInfo.B) & 255), (byte)255);
                            UT.DrawFilledRectangleWithRoundedCorners(
                                chipBottomLeftX,
                                chipBottomLeftY,
                                pageDepth, chipWidth, chipHeight, cornerRadius);
                        }
                    }
                }

                GL.PopMatrix();
            }
        }
        #endregion

        #region lighting for page holder
        /// <summary>
        /// Lights the holder with one directional light. The identity modelview around the position
        /// call fixes the light in eye space so it does not turn with the view, and the matrix is
        /// restored afterwards. Culling and lighting turned on here are turned off again by
        /// DrawColorPages once the holder is drawn.
        /// </summary>
        private void SetupLightingForPageHolder()
        {
            float[] ambient = { 0.4f, 0.4f, 0.4f, 1.0f };
            float[] diffuse = { 0.7f, 0.7f, 0.7f, 1.0f };
            float[] specular = { 1.0f, 1.0f, 1.0f, 1.0f };
            float[] emission = { 1.0f, 1.0f, 1.0f, 1.0f };

            float[] position = { 0.2f, -.2f, .5f, 0.0f };

            GL.PushMatrix(); 				//save transformation matrix
            GL.LoadIdentity();

            GL.Enable(EnableCap.DepthTest);
            GL.FrontFace(FrontFaceDirection.Ccw);
            GL.Enable(EnableCap.CullFace);
            GL.Enable(EnableCap.Lighting);

            GL.Light(LightName.Light0, LightParameter.Ambient, ambient);
            GL.Light(LightName.Light0, LightParameter.Diffuse, diffuse);
            GL.Light(LightName.Light0, LightParameter.Specular, specular);
            GL.Light(LightName.Light0, LightParameter.Position, position);
            GL.Enable(EnableCap.Light0);
            GL.Enable(EnableCap.ColorMaterial);
            GL.ColorMaterial(MaterialFace.FrontAndBack, ColorMaterialParameter.AmbientAndDiffuse);
            GL.Material(MaterialFace.FrontAndBack, MaterialParameter.Specular, emission);
            GL.Material(MaterialFace.FrontAndBack, MaterialParameter.Shininess, 80);

            Color black = BackColor;
            GL.ClearColor(black.R, BackColor.G, BackColor.B, 255);
            GL.Enable(EnableCap.Normalize); // all normals have length one

            GL.PopMatrix(); 				//restore transformation matrix
        }

        #endregion

        #region draw page selector control

        /// <summary>
        /// Draws one box per page in an orthographic overlay AspectRatio wide and 1 high, centred
        /// on the origin, so x runs from -AspectRatio/2 to +AspectRatio/2 and y from -0.5 to 0.5.
        /// Boxes use each page's representative colour and the reserved alpha so mouse picking can
        /// find them. The projection is pushed and popped; the modelview is left as identity.
        /// </summary>
        public void DrawPageSelectorControl()
        {
            if (PageCount == 0)
            {
                return;
            }

            Matrix4 oldMVMatrix;
            GL.GetFloat(GetPName.ModelviewMatrix, out oldMVMatrix);

            GL.LoadIdentity();
            GL.ClearColor(BackColor);

            Matrix4 pmMatrix;
            GL.GetFloat(GetPName.ProjectionMatrix, out pmMatrix);
            Matrix4 orthoMatrix;
            Matrix4.CreateOrthographic(
                AspectRatio * 1.0f,
                1.0f,
                -1000,
                1000,
                out orthoMatrix);


            GL.MatrixMode(MatrixMode.Projection);
            GL.PushMatrix();
            GL.LoadMatrix(ref orthoMatrix);

            GL.Enable(EnableCap.LineSmooth);
            GL.Enable(EnableCap.Blend);
            GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
            GL.Hint(HintTarget.LineSmoothHint, HintMode.DontCare);

            GL.Enable(EnableCap.PolygonSmooth);
            GL.Hint(HintTarget.PointSmoothHint, HintMode.Nicest);

            byte whiteR;
            byte whiteG;
            byte whiteB;
            ContrastingColorWhiteBlack(BackColor.R,
                BackColor.G,
                BackColor.B,
                out whiteR,
                out whiteG,
                out whiteB);

            Color white = Color.FromArgb(255, whiteR, whiteG, whiteB);

            double viewableWidth = AspectRatio;

            double margin = 0.02 * viewableWidth;
            double bottomSelectorWidth = viewableWidth - 2 * margin;
            // With AspectRatio 1.5 and 8 pages: margin 0.03, strip 1.44, spacing 1.368 / 8 =
            // 0.171, box width 0.154, height 0.308, box y 0.5 - 0.246 = 0.254, first centre -0.75
            // + 0.03 + 0.077 + 0.03 = -0.613.
            double boxPixelWidth = (bottomSelectorWidth * 0.95) / PageCount;
            double boxXOffset = boxPixelWidth * 0.9;

            double boxHeight1Z = boxXOffset * 2.0;
            double boxBottomY = 0.5 - boxHeight1Z * 0.8;

            // Depth 500 lies inside the clip range of plus or minus 1000; the selection outline
            // and the hover label use 510.
            double depth = 500;

            double firstBoxCenter = -(viewableWidth) / 2 + margin + boxXOffset * 0.5 + margin;

            for (int pi = 0; pi < PageCount; pi++)
            {
                PageInfo pageInfo = _listOfPages[pi];
                ColorInfo pageColor = pageInfo.PageColor;

                double currentBoxCenter = firstBoxCenter + pi * boxPixelWidth;
                double currentBoxHeight = boxHeight1Z;

                // The hovered box grows to 1.2 times its height and shows the page name; its
                // immediate neighbours shrink to 0.8; all other boxes keep their full height.
                if (_pageHoverIndex != -1)
                {
                    int pageHoverDelta = Math.Abs(_pageHoverIndex - pi);
                    if (pageHoverDelta > 1)
                    {
                        currentBoxHeight *= 1.0;
                    }
                    else if (pageHoverDelta == 1)
                    {
                        currentBoxHeight *= 0.8;
                    }
                    else
                    {
                        currentBoxHeight *= 1.2;

                        _textPrinter.TextOut_Bitmap(
                            currentBoxCenter - boxPixelWidth,
                            boxBottomY - currentBoxHeight * 0.9,
                            depth + 10, pageInfo.PageName, white, 0.008);
                    }


                }

                // Alpha 254 marks these pixels as selector boxes for OnMouseMove.
                GL.Color4(pageColor.R, pageColor.G, pageColor.B, PageChipAlpha);

                UT.DrawFilledCenteredRectangle(
                    currentBoxCenter,
                    boxBottomY,
                    depth,
                    boxXOffset,
                    currentBoxHeight);



                // The front page gets an outline 30% of the box width larger in both directions,
                // drawn in a colour that contrasts with the background.
                if (pi == _selectedPageIndex)
                {
                    double deltaSelectionBox = boxXOffset * 0.3;

                    GL.Color4(whiteR, whiteG, whiteB, (byte)255);

                    GL.LineWidth(2);

                    UT.DrawCenteredRectangle(
                     currentBoxCenter,
                        boxBottomY,
                        depth + 10,
                        boxXOffset + deltaSelectionBox,
                        currentBoxHeight + deltaSelectionBox);
                }

            }

            // Pops the projection pushed above, then puts the matrix mode back to modelview.
            GL.PopMatrix();

            GL.MatrixMode(MatrixMode.Modelview);
        }
        #endregion


        #region draw page holder
        /// <summary>
        /// Builds a holder from three lit cylinders: the axle of page height starting at 0, a cap
        /// of the given radius placed at page height, and a platform of the given radius placed at
        /// minus the platform height, each platform 5% of the page height.
        /// </summary>
        private void DrawPageHolder(Color color, 
            double axleRadius, 
            double topCapRadius, 
            double bottomPlatformRadius,
            double pageHeight)
        {

            SetupLighting();


            GL.Color4(color.R, color.G, color.B, (byte)255);

            Solids.DrawCylinder(0, 0, 0,
              axleRadius,
              pageHeight);

            double platformHeight = pageHeight * 0.05;

            Solids.DrawCylinder(0, 0, pageHeight,
              topCapRadius,
              platformHeight);

            Solids.DrawCylinder(0, 0, -platformHeight,
                bottomPlatformRadius,
                platformHeight);
        }

        #endregion

        #region setup lighting for page holder
        /// <summary>
        /// Uses the same light and material as SetupLightingForPageHolder, but with a dimmer
        /// ambient term and higher shininess, and it sets no light position, so the light keeps
        /// whatever position was last set.
        /// </summary>
        private void SetupLighting()
        {
            float[] ambient = { 0.3f, 0.3f, 0.3f, 1.0f };
            float[] diffuse = { 0.7f, 0.7f, 0.7f, 1.0f };
            float[] specular = { 1.0f, 1.0f, 1.0f, 1.0f };
            float[] emission = { 1.0f, 1.0f, 1.0f, 1.0f };

            GL.Enable(EnableCap.DepthTest);
            GL.FrontFace(FrontFaceDirection.Ccw);
            GL.Enable(EnableCap.CullFace);
            GL.Enable(EnableCap.Lighting);

            GL.Light(LightName.Light0, LightParameter.Ambient, ambient);
            GL.Light(LightName.Light0, LightParameter.Diffuse, diffuse);
            GL.Light(LightName.Light0, LightParameter.Specular, specular);
            GL.Enable(EnableCap.Light0);
            GL.Enable(EnableCap.ColorMaterial);
            GL.ColorMaterial(MaterialFace.FrontAndBack, ColorMaterialParameter.AmbientAndDiffuse);
            GL.Material(MaterialFace.FrontAndBack, MaterialParameter.Specular, emission);
            GL.Material(MaterialFace.FrontAndBack, MaterialParameter.Shininess, 128);

            Color black = BackColor;
            GL.ClearColor(black.R, BackColor.G, BackColor.B, 255);

            GL.Enable(EnableCap.Normalize); // all normals have length one
        }
        #endregion

        /// <summary>
        /// Finds the largest row and column counts over all pages so every page is drawn with the
        /// same grid size; pages with fewer rows or columns leave the rest empty. With no pages
        /// both counts become zero.
        /// </summary>
        protected void CalculateRowAndColumns()
        {
            int nRowsMax = 0;
            int nColumnsMax = 0;
            for (int i = 0; i < _listOfPages.Count; i++)
            {
                int nRows = _listOfPages[i].NumberOfRows;
                int nColumns = _listOfPages[i].NumberOfColumns;

                if(nRows > nRowsMax)
                {
                    nRowsMax = nRows;
                }
                if(nColumns > nColumnsMax)
                {
                    nColumnsMax = nColumns;
                }

            }

            _NColumns = nColumnsMax;
            _NRows = nRowsMax;
        }

        /// <summary>
        /// Rebuilding resets the front index to zero, so flipping to page 0 finds zero distance and
        /// only sets the target, with no animation.
        /// </summary>
        public override void OnColorListChanged()
        {
            CreateListOfPages();
            int index = 0;
            FlipToPage(index);
        }

        /// <summary>
        /// After the base class handles the new selection, brings the page holding that colour to
        /// the front; a colour on no page leaves the pages as they are.
        /// </summary>
        public override void OnSelectedIndexChanged()
        {
            base.OnSelectedIndexChanged();
            int newIndex = LookupColorInPageList(_selectedIndex);
            if (newIndex != -1)
            {
                FlipToPage(newIndex);
            }
        }

        /// <summary>
        /// Returns the first page whose inclusive ColorList range contains the index, or -1; ranges
        /// 0-11 and 12-23 map index 12 to page 1.
        /// </summary>
        private int LookupColorInPageList(int colorIndex)
        {
            if (_listOfPages == null)
            {
                return -1;
            }
            for (int i = 0; i < _listOfPages.Count; i++)
            {
                if (_listOfPages[i].RangeMin <= colorIndex && colorIndex <= _listOfPages[i].RangeMax)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Walks ColorList once and opens a new page whenever a colour's page name differs from the
        /// previous colour's, so a name that recurs after another name starts a second page. Each
        /// page records its inclusive range of list positions, its chips, and its chroma and value
        /// labels.
        /// </summary>
        private void CreateListOfPages()
        {
            if (_listOfPages == null)
            {
                _listOfPages = new List<PageInfo>();
            }
            else
            {
                _listOfPages.Clear();
            }

            // Starting from no name means the first colour always opens a page, even when its
            // page name is empty.
            string lastPage = null;
            PageInfo currentPageInfo = null;

            // Running maxima for the open page: a chroma or value becomes a label only when it is
            // larger than every earlier one on that page, so chromas 2, 4, 6, 2, 4, 6 give the
            // labels 2, 4, 6 once each.
            int currentPageMaxChroma = -1;
            int currentPageMaxValue = -1;
            for (int i = 0; i < ColorList.Count; i++)
            {
                ColorInfo colorInfo = ColorList[i];
                if (!colorInfo.Page.Equals(lastPage))
                {
                    if (currentPageInfo != null)
                    {
                        // The previous page ends just before the colour whose name differs.
                        currentPageInfo.RangeMax = i - 1;
                        _listOfPages.Add(currentPageInfo);
                        currentPageMaxChroma = -1;
                        currentPageMaxValue = -1;
                    }
                    lastPage = colorInfo.Page;
                    currentPageInfo = new PageInfo(lastPage);
                    currentPageInfo.RangeMin = i;
                    currentPageInfo.ListOfPaintChipsOnThisPage.Add(colorInfo);
                    if (colorInfo.Chroma > currentPageMaxChroma)
                    {
                        currentPageInfo.ColumnNumbers.Add(colorInfo.Chroma);
                        currentPageMaxChroma = colorInfo.Chroma;
                    }
                    if (colorInfo.Value > currentPageMaxValue)
                    {
                        currentPageInfo.RowNumbers.Add(colorInfo.Value);
                        currentPageMaxValue = colorInfo.Value;
                    }

                }
                else
                {
                    currentPageInfo.ListOfPaintChipsOnThisPage.Add(colorInfo);
                    if (colorInfo.Chroma > currentPageMaxChroma)
                    {
                        currentPageInfo.ColumnNumbers.Add(colorInfo.Chroma);
                        currentPageMaxChroma = colorInfo.Chroma;
                    }
                    if (colorInfo.Value > currentPageMaxValue)
                    {
                        currentPageInfo.RowNumbers.Add(colorInfo.Value);
                        currentPageMaxValue = colorInfo.Value;
                    }
                }
            }

            // Closes the last page; an empty ColorList makes no page.
            if (currentPageInfo != null)
            {
                currentPageInfo.RangeMax = ColorList.Count - 1;
                _listOfPages.Add(currentPageInfo);
            }

            // compute page color for each page
            for (int j = 0; j < _listOfPages.Count; j++)
            {
                // The representative colour is the highest-chroma chip with value 5 or 6, later
                // chips winning ties; if none qualifies it stays ColorList[0]. The chip's Index is
                // used as a position in ColorList.
                PageInfo pageInfo = _listOfPages[j];
                int maxChroma = 0;
                int selectedIndex = 0;
                foreach (ColorInfo colorInfo in pageInfo.ListOfPaintChipsOnThisPage)
                {
                    bool isHighPrimaryOrAchromatic = colorInfo.Value == 5 || colorInfo.Value == 6;
                    if (colorInfo.Chroma >= maxChroma)
                    {
                        if (isHighPrimaryOrAchromatic)
                        {
                            maxChroma = colorInfo.Chroma;
                            selectedIndex = colorInfo.Index;
                        }
                    }
                }

                pageInfo.PageColor = ColorList[selectedIndex];
                // PageIndex is the page's position in _listOfPages; it identifies the front page
                // when drawing in depth order.
                pageInfo.PageIndex = j;
            }

            // Starts with the first page in front; the target index is left for the caller to set.
            _selectedPageIndex = 0;

            CalculateRowAndColumns();

        }



        #region animation timer

        private void animationTimer_Tick(Object sender, EventArgs e)
        {
            AnimatePageFlip();
        }

        /// <summary>
        /// One timer tick. It advances the step counter and recomputes angles, which also refreshes
        /// the direction and tick count. When the counter reaches the tick count, the front index
        /// moves one page in the current direction and the step event fires; adding numberOfPages
        /// before the modulo keeps a backwards move non-negative, so (0 + 8 - 1) % 8 = 7. The timer
        /// stops once the front page is the target.
        /// </summary>
        private void AnimatePageFlip()
        {
            GL.MatrixMode(MatrixMode.Modelview);
            _animationStepCounter++;

            CalculatePagePositions();

            _selectedPageAnimationRotation = _animationStepCounter * AnimationIncrement * _animationDirection;
            if (_animationStepCounter >= _animationNSteps)
            {

                int numberOfPages = _listOfPages.Count;
                _selectedPageIndex = (_selectedPageIndex + numberOfPages + _animationDirection) % numberOfPages;
                _animationStepCounter = 0;
                OnPageFlipCompleted();
            }

            if (_selectedPageIndex == _desiredPageIndex)
            {
                _animationTimer.Stop();
            }

            Invalidate();
        }
        #endregion

        #region page flip completed

        private void OnPageFlipCompleted()
        {
            if (SelectedPageIndexChanged != null)
            {
                SelectedPageIndexChanged(this, null);

            }
        }

        #endregion
        #endregion

        #region page controls

        /// <summary>
        /// Targets the page after the one in front, wrapping from last to first; it counts from the
        /// front page, not from the target of a running flip. At least one page must exist.
        /// </summary>
        public void NextPage()
        {
            int selectedPageIndex = (_selectedPageIndex + 1) % _listOfPages.Count;
            FlipToPage(selectedPageIndex);
        }

        /// <summary>
        /// Targets the page before the one in front; page 0 with 8 pages gives (0 - 1 + 8) % 8 = 7.
        /// </summary>
        public void PreviousPage()
        {
            int selectedPageIndex = (_selectedPageIndex - 1 + _listOfPages.Count) % _listOfPages.Count;
            FlipToPage(selectedPageIndex);
        }

        /// <summary>
        /// Sets the target and, when it differs from the front page, starts the timer in the
        /// shorter direction; the step counter is not reset, so a new target given during a step
        /// continues from the current tick.
        /// </summary>
        private void FlipToPage(int pageIndex)
        {
            _desiredPageIndex = pageIndex;

            int numberOfPages = _listOfPages.Count;
            int shortestDirection = ShortestDistanceToPage(_selectedPageIndex, _desiredPageIndex, numberOfPages);
            if (shortestDirection != 0)
            {
                _animationDirection = shortestDirection >= 0 ? Forwards : Backwards;
                _animationTimer.Enabled = true;
                _animationTimer.Start();
            }

        }


        #endregion

        #region Overriden Control Methods
        
        /// <summary>
        /// Reads back the colour under the pointer. The reserved alpha means a selector box, which
        /// is matched to a page by its representative colour. Any other pixel clears the hover and
        /// is passed to the base class chip handling, but only when no flip is running.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            byte rValue = 0;
            byte gValue = 0;
            byte bValue = 0;
            byte aValue = 0;

            SelectColorAt(e.X, e.Y, ref rValue, ref gValue, ref bValue, ref aValue);

            if (aValue == PageChipAlpha)
            {
                if (ColorList == null)
                {
                    UpdateColorLookupList();
                }
                // its one of the page indicators

                    int idx0 = _listOfPages.FindIndex(delegate(PageInfo page)
                    {
                        // A page matches when each channel is within 2 of its representative
                        // colour; FindIndex returns the first match or -1, so pages with
                        // near-equal representative colours all resolve to the first of them.
                        int d0 = Math.Abs(page.PageColor.R - rValue);
                        d0 += Math.Abs(page.PageColor.G - gValue);
                        d0 += Math.Abs(page.PageColor.B - bValue);

                        int d1 = 3;
                        return Math.Abs(page.PageColor.R - rValue) < d1 &&
                            Math.Abs(page.PageColor.G - gValue) < d1 &&
                            Math.Abs(page.PageColor.B - bValue) < d1;

                    });

                    // Repaints only when the hovered box changes, since box heights depend on it.
                    bool changed = _pageHoverIndex != idx0;
                    _pageHoverIndex = idx0;

                    if (changed)
                    {

                        Invalidate();

                    }
            }
            else
            {
                _pageHoverIndex = -1;

                if (_selectedPageIndex == _desiredPageIndex)
                {
                    // was not one of the page indicators - do the base class thing
                    base.OnMouseMove(e);
                }

            }
        }

        
        /// <summary>
        /// Clicks during a flip are ignored. Otherwise, a click on a selector box other than the
        /// target flips to that page, and any other click, including one on the target's own box,
        /// goes to the base class.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            if (_selectedPageIndex == _desiredPageIndex)
            {
                // not flipping

                if (_pageHoverIndex != -1 && _desiredPageIndex != _pageHoverIndex)
                {
                    // its one of the non-selected pages - flip to it

                    FlipToPage(_pageHoverIndex);
                }
                else
                {
                    // selected a paint chip

                    base.OnMouseClick(e);

                }

            }

        }


        #endregion Overriden Control Methods



        #region private structures

        /// <summary>
        /// One group of consecutive colours that share a page name, together with its placement for
        /// the current frame.
        /// </summary>
        private class PageInfo
        {
            public PageInfo(string pageName)
            {
                this.PageName = pageName;
                this.PageAngle = 0.0;
                this.RangeMin = 0;
                this.RangeMax = 0;
                this.PageAngle = 0;
                this.PageIndex = 0;
                ListOfPaintChipsOnThisPage = new List<ColorInfo>();
                ColumnNumbers = new List<int>();
                RowNumbers = new List<int>();
            }

            /// <summary>
            /// Inclusive first and last ColorList positions of the page's colours.
            /// </summary>
            public int RangeMin { get; set; }
            public int RangeMax { get; set; }

            /// <summary>
            /// Chroma and value labels in increasing order; each chip finds its column and row by
            /// its position in these lists.
            /// </summary>
            public List<int> ColumnNumbers;
            public List<int> RowNumbers;

            public string PageName { get; private set ; }
            /// <summary>
            /// Degrees around the axle, zero for the front page; CalculatePagePositions sets it on
            /// every frame.
            /// </summary>
            public double PageAngle { get; set; }

            public int PageIndex { get; set; }
            /// <summary>
            /// Eye-space z of the test point after this page's turn; used as the sort key for
            /// drawing.
            /// </summary>
            public double Depth { get; set; }

            /// <summary>
            /// Colour of the page's selector box, and the key for matching picked pixels to pages.
            /// </summary>
            public ColorInfo PageColor { get; set; }
            public List<ColorInfo> ListOfPaintChipsOnThisPage;

            public int NumberOfColumns{
                get
                {
                    return ColumnNumbers.Count;

                }
            }

            public int NumberOfRows
            {
                get
                {
                    return RowNumbers.Count;
                }
            }

        }

        #endregion  private structures
    }
}
