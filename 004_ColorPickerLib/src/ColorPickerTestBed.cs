/*
 * Draws color chips grouped into pages that fan out around a lit holder, using OpenGL through
 * OpenTK, and outlines the chip whose Index matches the selected index. When the color list
 * changes, CreateListOfPages splits ColorList into runs of consecutive chips that share a Page and
 * records each page's rising Chroma and Value steps, which become grid columns and rows. On each
 * frame, DrawFrame sets blend and depth state and calls DrawColorPages. DrawColorPages lets
 * CalculatePagePositions give each shown page an angle and a depth, draws the holder, then draws
 * the pages unlit in depth order. Property setters store a value and call Invalidate to request a
 * redraw.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using OpenTK.Platform;
using OpenTK.Graphics.OpenGL;
using OpenTK;
using System.Windows.Forms.Integration;

namespace ColorPickerLib
{
    [System.ComponentModel.ToolboxItem(true)]
    public class ColorPickerTestBed : ColorPickerControlBase
    {
        /// <summary>
        /// One page's chips, plus the distinct Chroma steps (ColumnNumbers) and Value steps
        /// (RowNumbers) that place those chips on the page's grid.
        /// </summary>
        private class PageInfo
        {
            public PageInfo(string pageName)
            {
                PageName = pageName;
                PageAngle = 0;
                RangeMin = 0;
                RangeMax = 0;
                ListOfPaintChipsOnThisPage = new List<ColorInfo>();
                ColumnNumbers = new List<int>();
                RowNumbers = new List<int>();
            }
            /// <summary>
            /// RangeMin and RangeMax are inclusive positions in ColorList; a page holding chips 5
            /// to 9 has RangeMin 5 and RangeMax 9.
            /// </summary>
            public int RangeMin { get; set; }
            public int RangeMax { get; set; }
            public string PageName { get; private set; }
            public double PageAngle { get; set; }
            public ColorInfo PageColor { get; set; }
            public int NumberOfColumns { get { return ColumnNumbers.Count; } }
            public int NumberOfRows { get { return RowNumbers.Count; } }
            /// <summary>
            /// Eye-space Z of a reference point on the page, written by CalculatePagePositions and
            /// used only to order drawing.
            /// </summary>
            public double Depth;

            public List<ColorInfo> ListOfPaintChipsOnThisPage;
            public List<int> ColumnNumbers;
            public List<int> RowNumbers;

            
        }

        #region Variables
        /// <summary>
        /// Rebuilt by every CalculatePagePositions call and holds at most NPages entries, so pages
        /// past that count are never drawn.
        /// </summary>
        private List<PageInfo> _listOfDepthSortedPages;

        private List<PageInfo> _listOfPages;
        private byte _alpha = 100;
        /// <summary>
        /// Degrees left empty in the fan; with 110 and 40 pages the remaining 250 degrees give 6.25
        /// degrees between pages.
        /// </summary>
        private double _gapAngle = 110;
        private double _innerRadius = 2;
        private int _NColumns = 8;
        private int _nPages = 40;
        private int _NRows = 8;
        private Color _solidPageColor = Color.White;
        private int _solidPageShade = 167;
        private Color borderColor = Color.Gray;
        #endregion Variables
        /// <summary>
        /// Reads the current modelview matrix, so the depths it computes follow whatever camera
        /// transform is active when DrawColorPages calls it.
        /// </summary>
        private void CalculatePagePositions()
        {
            if (_listOfPages != null)
            {
                double x = 4.0;
                double y = 0;
                double w = 50;
                double h = 40;
                // W is 0, so the transform below applies only the matrix's rotation part and
                // ignores translation.
                Vector4 pTopLeft = new Vector4((float)(x + w / 2), (float)(y + h / 2), 0, 0);

                // A GapAngle above 360 makes this step negative and turns the fan the other way;
                // an NPages of 0 gives an infinite step, but the loop then runs zero times.
                double interPageAngle = (360 - _gapAngle) / _nPages;

                int nPages = Math.Min(_nPages, _listOfPages.Count);

                for (int i = 0; i < nPages; i++)
                {
                    double rotAngle = i * interPageAngle ;

                    // Push and pop keep these two rotations from building up across pages or
                    // leaking into later drawing.
                    GL.PushMatrix();

                    //Transformation: Rotate world and work on left point; Rotation in degrees
                    GL.Rotate(90, 1, 0, 0);
                    GL.Rotate(rotAngle, 0, 1, 0);

                    Matrix4 matrix;
                    GL.GetFloat(GetPName.ModelviewMatrix, out matrix);
                    Vector4 p = Vector4.Transform(pTopLeft, matrix);

                    GL.PopMatrix();

                    //Save angle  
                    _listOfPages[i].PageAngle = rotAngle;
                    _listOfPages[i].Depth = p.Z;
                }

                // Sorting ascending by eye-space Z puts the pages farthest from the viewer first
                // in OpenGL's usual view convention, so translucent pages blend back to front.
                _listOfDepthSortedPages = new List<PageInfo>();
                for (int i = 0; i < nPages; i++)
                {
                    _listOfDepthSortedPages.Add(_listOfPages[i]);
                }
                _listOfDepthSortedPages.Sort((a0, a1) => a0.Depth.CompareTo(a1.Depth));
            }
        }
        /// <summary>
        /// Takes the largest row and column counts over all pages, including pages past NPages, so
        /// every page shares one grid size; with no pages both become 0.
        /// </summary>
        protected void CalculateRowAndColumns()
        {
            int maxNRows = 0;
            int maxNColumns = 0;
            for (int i = 0; i < _listOfPages.Count; i++)
            {
                int nRows = _listOfPages[i].NumberOfRows;
                int nColumns = _listOfPages[i].NumberOfColumns;
                if(nRows>maxNRows)
                {
                    maxNRows = nRows;
                }
                if(nColumns>maxNColumns)
                {
                    maxNColumns = nColumns;
                }    
            }
            _NColumns = maxNColumns;
            _NRows = maxNRows;
        }
        /// <summary>
        /// Chips on one page must be consecutive in ColorList, because a Page name that appears
        /// again after another page starts a second PageInfo. Equals is called on each chip's Page,
        /// so it must not be null.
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

            string currentPage = "";
            PageInfo p = null;

            int max_Chroma = -1;
            int max_Value = -1;

            int pageCount = 0;

            for (int i = 0; i < ColorList.Count; i++)
            {
                ColorInfo c = ColorList[i];
                // A new Page name closes the previous page, ending its range one before this chip,
                // and starts a fresh one at this chip.
                if (!c.Page.Equals(currentPage))
                {
                    //Save old PageInfo
                    if (p != null)
                    {
                        p.RangeMax = i - 1;
                        _listOfPages.Add(p);

                        // The running maxima restart per page, so each page's columns and rows
                        // come only from its own chips.
                        max_Chroma = -1;
                        max_Value = -1;
                        pageCount++;
                    }

                    currentPage = c.Page;
                    p = new PageInfo(currentPage);

                    p.RangeMin = i;

                    //Lägg tilll chipninfo
                    p.ListOfPaintChipsOnThisPage.Add(c);

                    //Lägg till columns
                    if (c.Chroma > max_Chroma)
                    {
                        p.ColumnNumbers.Add(c.Chroma);
                        max_Chroma = c.Chroma;
                    }

                    //Lägg till Rows
                    if (c.Value > max_Value)
                    {
                        p.RowNumbers.Add(c.Value);
                        max_Value = c.Value;
                    }
                }
                else
                {
                    p.ListOfPaintChipsOnThisPage.Add(c);

                    //Lägg till columns
                    if (c.Chroma > max_Chroma)
                    {
                        p.ColumnNumbers.Add(c.Chroma);
                        max_Chroma = c.Chroma;
                    }

                    //Lägg till Rows
                    if (c.Value > max_Value)
                    {
                        p.RowNumbers.Add(c.Value);
                        max_Value = c.Value;
                    }
                }
            }

            //Save last PageInfo
            if (p != null)
            {
                p.RangeMax = ColorList.Count - 1;
                _listOfPages.Add(p);
            }

            //Räkna ut första Munsellfärgkortets page-färg.
            foreach (PageInfo pi in _listOfPages)
            {
                int bestPaintChipChroma = 0;
                int bestPaintChipIndex = 0;
                foreach (ColorInfo ci in pi.ListOfPaintChipsOnThisPage)
                {
                    if (ci.Chroma >= bestPaintChipChroma)
                    {
                        bestPaintChipChroma = ci.Chroma;
                        bestPaintChipIndex = ci.Index;
                    }
                }
                // Looks the chip up by its Index, which assumes each chip's Index equals its
                // position in ColorList.
                pi.PageColor = ColorList[bestPaintChipIndex];
            }

            // Must run after all pages are built so that the grid size covers them.
            CalculateRowAndColumns();
        }
        /// <summary>
        /// Translates the current modelview matrix without pushing it, so the offset stays in
        /// effect after the method returns.
        /// </summary>
        private void DrawAxis(double x, double y, double z, int axisLength)
        {
            double zAxisLength = axisLength * 2.1;

            GL.MatrixMode(MatrixMode.Modelview);

            GL.Translate(x, y, z);

            GL.LineWidth(2);

            GL.Begin(BeginMode.Lines);
            //// Draw a red x-axis, a green y-axis, and a blue z-axis. Only from origin
            GL.Color4(Color.Red.R, Color.Red.G, Color.Red.B, 1f); GL.Vertex3(0, 0, 0); GL.Vertex3(axisLength, 0, 0); // Draw X-Axis
            GL.Color4(Color.Green.R, Color.Green.G, Color.Green.B, 1f); GL.Vertex3(0, 0, 0); GL.Vertex3(0, axisLength, 0); // Draw Y-Axis
            GL.Color4(Color.Blue.R, Color.Blue.G, Color.Blue.B, 1f); GL.Vertex3(0, 0, 0); GL.Vertex3(0, 0, zAxisLength); // Draw Z-Axis
            GL.End();
        }

        #region Drawing Methods
        /// <summary>
        /// Pages are drawn with the rotation computed in the same frame, because
        /// CalculatePagePositions runs inside this method before any page is drawn.
        /// </summary>
        public void DrawColorPages()
        {
            if (_listOfPages != null)
            {
                this.MakeCurrent();

                Color col = System.Drawing.Color.FromArgb(255, 255, 255); ;

                byte rCol;
                byte gCol;
                byte bCol;
                // Gives the black-or-white color used to outline the selected chip, chosen to
                // contrast with white page fill.
                ContrastingColorWhiteBlack(col.R, col.G, col.B, out rCol, out gCol, out bCol);

                GL.ClearColor(BackColor);
                GL.Enable(EnableCap.DepthTest);
                GL.ColorMask(true, true, true, true);
                GL.Enable(EnableCap.LineSmooth);
                GL.Enable(EnableCap.Blend);
                GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
                GL.Hint(HintTarget.LineSmoothHint, HintMode.DontCare);
                GL.Enable(EnableCap.PolygonSmooth);
                GL.Hint(HintTarget.PointSmoothHint, HintMode.Nicest);

                GL.MatrixMode(MatrixMode.Modelview);

                Matrix4 modelMatrix;
                GL.GetFloat(GetPName.ModelviewMatrix, out modelMatrix);

                int nPages = _listOfPages.Count;

                // If _tileSize were 1, a tile step would be 1.2, the side margin 1.5 and the top
                // margin 2; eight columns and eight rows would then give a page 9.6 + 3 = 12.6
                // wide and 9.6 + 4 = 13.6 high.
                double tileSize = (_tileSize * 2);
                double tileSize_X = _tileSize * (1.5);
                double tileSize_Y = (_tileSize * (1.2));

                double width = _NColumns * tileSize_Y + (tileSize_X + tileSize_X);
                double height = _NRows * tileSize_Y + (tileSize + tileSize);

                Color col_PageSolid = Color.FromArgb(255, 255, 255);
                Color col_Border = this.ForeColor;

                double x = _innerRadius;
                double y = 0;
                double w = width;
                double h = height;
                double z = 0;

                //  Draw Page
                //  NOTE: Calculate page positions first
                CalculatePagePositions();

                //First create lighting in pageholder
                SetupLightingForPageHolder();

                //Page Holder
                byte holderLight = 45;
                Color colPageHolder = Color.FromArgb(255, holderLight, holderLight, holderLight);

                // The holder's base sinks 5% of the page height below zero and its top lip rises
                // the same amount above the pages.
                double heightFromGround = height * 0.05;

                double outerRadius = _innerRadius;
                double outerRadius2 = outerRadius + width * 0.25;
                double outerRadius3 = outerRadius + width * 0.50;

                GL.Color4(colPageHolder.R, colPageHolder.G, colPageHolder.B, (byte)255);
                // Each pair is a distance built from _innerRadius and a height. The outline runs
                // out along the floor at half a page width, up the inner wall to page height, and
                // out to a quarter page width. It ends with a 0.2 chamfer on the top edge.
                double[,] contour2 = new double[7, 2]{{ outerRadius3, -heightFromGround}, 
                                                    { outerRadius3, 0}, 
                                                    { outerRadius, 0},
                                                    { outerRadius, height},
                                                    { outerRadius2, height},
                                                    { outerRadius2, height +heightFromGround -0.2},
                                                    { outerRadius2 -0.2, height +heightFromGround}};

                Solids.DrawSurfaceOfRevolution(0, 0, 0, contour2, true);

                // Lighting and culling were turned on for the holder by
                // SetupLightingForPageHolder; pages are drawn unlit and both sides must stay
                // visible as they turn.
                GL.Disable(EnableCap.Lighting);
                GL.Disable(EnableCap.CullFace);

                if (_listOfDepthSortedPages != null)
                {
                    //Draw All Pages
                    for (int rotIndex = 0; rotIndex < (_listOfDepthSortedPages.Count < _nPages ? _listOfDepthSortedPages.Count : _nPages); rotIndex++)
                    {
                        PageInfo pi = _listOfDepthSortedPages[rotIndex];

                        {
                            double rotAngle = pi.PageAngle;

                            GL.PushMatrix();

                            //Transformation: Rotate world and work on left point; Rotation in degrees
                            GL.Rotate(90, 1, 0, 0);
                            GL.Rotate(rotAngle, 0, 1, 0);

                            Matrix4 matrix;
                            GL.GetFloat(GetPName.ModelviewMatrix, out matrix);
                            // Row2.Z shows whether the page's local Z axis points toward the
                            // viewer. The chips are then lifted 0.05 off the page to that side, so
                            // they are not hidden by, or z-fight with, the page fill drawn at z 0.
                            Vector4 forwardZ = matrix.Row2;

                            bool pointsTowardsCamera = forwardZ.Z > 0;
                            double flowAwayFromForwards = 0.05;
                            double flowZ = pointsTowardsCamera ? flowAwayFromForwards : -flowAwayFromForwards;

                            GL.Color4(col_PageSolid.R, col_PageSolid.G, col_PageSolid.B, _alpha);

                            UT.DrawFilledRectangleWithRoundedCorners(x, y, z, w, h, 2);

                            GL.LineWidth(2);

                            double size;

                            double f = 1.0;

                            GL.Color4(col_Border.R, col_Border.G, col_Border.B, (byte)255);

                            PageInfo curPage = _listOfDepthSortedPages[rotIndex];
                            List<ColorInfo> curListOfPaintChips = curPage.ListOfPaintChipsOnThisPage;

                            foreach (ColorInfo ci in curListOfPaintChips)
                            {
                                // The names cross over: the chip's Value picks the vertical slot
                                // and its Chroma the horizontal one. A value missing from the step
                                // lists gives -1, which puts the chip one step before the first
                                // slot.
                                int columnNr = curPage.RowNumbers.IndexOf(ci.Value);
                                int rowNr = curPage.ColumnNumbers.IndexOf(ci.Chroma);

                                // Columns start after the holder's inner radius plus the side
                                // margin; the third Chroma step with _tileSize 1 and radius 2
                                // lands at 2 × 1.2 + 2 + 1.5 = 5.9.
                                double x2 = rowNr * tileSize_Y;
                                x2 += _innerRadius + tileSize_X;

                                double y2 = tileSize + columnNr * tileSize_Y;

                                GL.Color4(ci.R, ci.G, ci.B, (byte)255);

                                size = _tileSize * f;
                                // With f fixed at 1.0 the size equals _tileSize, so halfSize is 0
                                // and the chip's corner sits exactly at x2, y2.
                                double halfSize = (size - _tileSize) / 2;
                                double offSetX = x2 - halfSize;

                                double pX = offSetX;
                                double pY = y2 - halfSize;

                                UT.DrawFilledRectangle(pX, pY, flowZ, size, size);

                                if (ci.Index == _selectedIndex)
                                {
                                    // The outline sits 5% of a tile outside the chip on every
                                    // side, so it grows by 10% in each direction.
                                    double borderSize = _tileSize * 0.05;

                                    GL.Color4(rCol, gCol, bCol, (byte)255);
                                    GL.LineWidth(2);
                                    UT.DrawRectangle(pX - borderSize, pY - borderSize, flowZ, size + 2 * borderSize, size + 2 * borderSize);
                                }
                            }

                            GL.PopMatrix();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Sets the same blend and depth state that DrawColorPages sets again, then draws all
        /// content through it.
        /// </summary>
        public override void DrawFrame()
        {
            this.MakeCurrent();

            GL.MatrixMode(MatrixMode.Modelview);
            GL.ClearColor(BackColor);
            GL.Enable(EnableCap.DepthTest);
            GL.ColorMask(true, true, true, true);
            GL.Enable(EnableCap.LineSmooth);
            GL.Enable(EnableCap.Blend);
            GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
            GL.Hint(HintTarget.LineSmoothHint, HintMode.DontCare);
            GL.Enable(EnableCap.PolygonSmooth);
            GL.Hint(HintTarget.PointSmoothHint, HintMode.Nicest);

            DrawColorPages();
        }
        /// <summary>
        /// Each row has eight floats matching T2fN3fV3f: two texture coordinates, a normal and a
        /// position. The index table lists 11 triangles, which gives the 33 indices drawn.
        /// </summary>
        private void DrawPolygon()
        {
            // Vertices of the space shuttle body
            float[,] spaceShuttleVertices = new float[,] 
                { 
                    {0.0000f, 0.0000f, 0.0000f, 1.0f,  0.0000f, 4.0000f, 0.0000f, -3.99191f},
	                {0.0000f, 0.0000f, 0.0000f, 1.0f,  0.0000f, 3.91812f, 0.0000f, -4.4014f},
	                {0.0000f, 0.0000f, 0.0000f, 1.0f,  0.0000f, 3.97668f, 0.0000f, -4.17961f},
	                {0.0000f, 0.0000f, 0.0000f, 1.0f,  0.0000f, 3.68759f, 0.0000f, -4.74363f},
	                {0.0000f, 0.0000f, 0.0000f, 1.0f,  0.0000f, 3.82761f, 0.0000f, -4.56108f},
	                {0.0000f, 0.0000f, 0.0000f, 1.0f,  0.0000f, 3.42853f, 0.0000f, -4.88919f},
	                {0.0000f, 0.0000f, 0.0000f, 1.0f,  0.0000f, 3.55806f, 0.0000f, -4.82355f},
	                {0.0000f, 0.0000f, 0.0000f, 1.0f,  0.0000f, 3.14465f, 0.0000f, -4.96554f},
	                {0.0000f, 0.0000f, 0.0000f, 1.0f,  0.0000f, 3.29546f, 0.0000f, -4.93709f},
	                {0.0000f, 0.0000f, 0.0000f, 1.0f,  0.0000f, 0.0000f, 0.0000f, -5.0121f},
	                {0.0000f, 0.0000f, 0.0000f, 1.0f,  0.0000f, 3.01158f, 0.0000f, -4.99436f},
	                {0.0000f, 0.0000f, 0.0000f, 1.0f,  0.0000f, 4.0000f, 0.0000f,  0.00414f},
                    {0.0000f, 0.0000f, 0.0000f, 1.0f,  0.0000f, 0.0000f, 0.0000f,  0.0000f}
                };

            // Vertex indices of the triangles of the space shuttle
            int[,] spaceShuttleIndices = new int[,]
                {
                    { 0,  1,  2},
                    { 1,  3,  4},
                    { 3,  5, 6},
                    { 5,  7,  8},
                    { 7,  9, 10},
                    { 9, 11, 12},
                    { 11, 1, 0},
                    { 1, 5,  3},
                    { 5, 9,  7},
                    { 9, 1, 11},
                    { 1, 9, 5}
                };


            GL.PushMatrix();

            GL.Color4(Color.Red.R, Color.Red.G, Color.Red.B, 1f);

            // The negative Z scale mirrors the shape along depth, which reverses the winding of
            // its triangles.
            GL.Scale(10, 10, -10);

            GL.EnableClientState(EnableCap.IndexArray);
            GL.EnableClientState(EnableCap.NormalArray);
            GL.EnableClientState(EnableCap.VertexArray);
            GL.EnableClientState(EnableCap.TextureCoordArray);
            

            GL.InterleavedArrays(InterleavedArrayFormat.T2fN3fV3f, 0, spaceShuttleVertices);

            // Draw the triangles for the space shuttle
            GL.DrawElements(BeginMode.Triangles , 3 * 11, DrawElementsType.UnsignedInt, spaceShuttleIndices);

            GL.PopMatrix();

        }
        /// <summary>
        /// Lighting, culling and color-material stay enabled on return, so the holder drawn next is
        /// shaded and DrawColorPages has to disable them before the pages.
        /// </summary>
        private void SetupLightingForPageHolder()
        {
            float[] lightAmbience = { 0.4f, 0.4f, 0.4f, 1.0f };
            float[] lightDiffused = { 0.7f, 0.7f, 0.7f, 1.0f };
            float[] lightSpecular = { 1.0f, 1.0f, 1.0f, 1.0f };

            float[] clearColorSpec = { 1.0f, 1.0f, 1.0f, 1.0f };

            float[] lightPosition = { 0.2f, -0.4f, 0.5f, 0.0f }; 

            GL.PushMatrix();
            {
                // Setting the light while the matrix is identity fixes it in eye space, so it
                // stays put as the view turns; the 0 in W makes it a directional light.
                GL.LoadIdentity();

                GL.Enable(EnableCap.DepthTest);

                GL.FrontFace(FrontFaceDirection.Ccw);
                GL.Enable(EnableCap.CullFace);
                GL.Enable(EnableCap.Lighting);

                GL.Light(LightName.Light0, LightParameter.Ambient, lightAmbience);
                GL.Light(LightName.Light0, LightParameter.Diffuse, lightDiffused);
                GL.Light(LightName.Light0, LightParameter.Specular, lightSpecular);
                GL.Light(LightName.Light0, LightParameter.Position, lightPosition);

                GL.Enable(EnableCap.Light0);
                // With ColorMaterial on, each GL.Color4 call sets the front faces' ambient and
                // diffuse color, so the holder is colored by the gray chosen in DrawColorPages.
                GL.Enable(EnableCap.ColorMaterial);
                GL.ColorMaterial(MaterialFace.Front, ColorMaterialParameter.AmbientAndDiffuse);

                GL.Material(MaterialFace.Front, MaterialParameter.Specular, clearColorSpec);
                GL.Material(MaterialFace.Front, MaterialParameter.Shininess, 80);

                GL.ClearColor(BackColor.R, BackColor.G, BackColor.B, 255);
                // Normals are rescaled to unit length, which keeps lighting correct when the
                // modelview matrix holds a scale.
                GL.Enable(EnableCap.Normalize);
            }
            GL.PopMatrix();

        }
        #endregion Drawing Methods

        /// <summary>
        /// Rebuilds the pages and the shared grid size on every change. Page angles and depths are
        /// set later, on the next draw.
        /// </summary>
        public override void OnColorListChanged()
        {
            CreateListOfPages();
        }

        #region Properties
        //Rotation Gap Angle
        public double GapAngle
        {
            get
            {
                return _gapAngle;
            }
            set
            {
                // Neither this setter nor the others below check their range. The redraw requested
                // by Invalidate recomputes page angles from the new value.
                _gapAngle = value;
                this.Invalidate();
            }
        }
        public double InnerRadius
        {
            get { return _innerRadius; }
            set
            {
                _innerRadius = value;

                this.Invalidate();
            }
        }
        public int NPages
        {
            get
            {
                return _nPages;
            }
            set
            {
                _nPages = value;
                
                this.Invalidate();
            }
        }
        public byte PageAlpha
        {
            get
            {
                return _alpha;
            }
            set
            {
                // Used as the page fill's alpha under blending; the default of 100 out of 255
                // makes pages about 39% opaque.
                _alpha = value;

                this.Invalidate();
            }
        }
        public int SolidPageShade
        {
            get { return _solidPageShade; }
            set
            {
                _solidPageShade = value;
                this.Invalidate();
            }
        }
        #endregion Properties
    }
}
