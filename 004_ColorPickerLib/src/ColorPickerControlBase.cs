/*
 * Provides an OpenGL-backed WinForms base control for color pickers, holding a camera (tilt, spin,
 * pan, zoom) that mouse input changes and that each paint applies before calling the overridable
 * DrawFrame. Picking works by reading back the pixel under the cursor and matching its packed RGB
 * against a lookup list built index-for-index from the color list, so a chip is only hit when it
 * is drawn in exactly its own color. SetColorList replaces the colors, adjusts the selection and
 * rebuilds that lookup. GL setup work is skipped until OnLoad has run outside the designer.
 */
namespace ColorPickerLib {
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;

	using OpenTK;
	using OpenTK.Graphics;
	using OpenTK.Graphics.OpenGL;

    /// <summary>
    /// Keeps this base class out of the designer toolbox.
    /// </summary>
    [System.ComponentModel.ToolboxItem(false)]
    public class ColorPickerControlBase : OpenTK.GLControl {
		/// <summary>
		/// Indicate that no selection is active in the control.
		/// </summary>
		public const int DefaultSelectedIndex = -1; // No selection

        /// <summary>
        /// MakePaintChip has no case for Cube, so that style reaches the default branch and draws
        /// nothing.
        /// </summary>
        public enum PaintChipStyle {
            SquareFace, // Orient towards viewer
            Tetrahedron, // Color planes are aligned in Tetrahedron shape
            Cube // Not implemented yet
        }
		protected PaintChipStyle _paintChipStyle = PaintChipStyle.Tetrahedron;
	    /// <summary>
	    /// Lower bound on the orthographic view height: the mouse wheel refuses zoom steps that
	    /// would reach it, and SetupViewPort clamps to it.
	    /// </summary>
	    const Double MinViewPortHeight = 5.0;

	    /// <summary>
	    /// Applied after the rotations in RenderFrame; it turns the scene a quarter turn about X,
	    /// so the model's Y and Z axes trade places, one with a sign flip.
	    /// </summary>
	    protected Matrix4 _projectionMatrix = new Matrix4(
            new Vector4( 1f, 0f, 0f, 0f),
            new Vector4( 0f, 0f, -1f, 0f),
            new Vector4( 0f, 1f, 0f, 0f),
            new Vector4( 0f, 0f, 0f, 1f)
        ); // Top down view
		
		/// <summary>
		/// Tilt and spin angles in degrees, kept in 0..360 by the property setters.
		/// </summary>
		private int _xRot = 24, _yRot = 331;
        protected Double _xPan;
        protected Double _yPan = -48;
		/// <summary>
		/// Used as the Z translation in RenderFrame; with an orthographic projection it moves the
		/// scene in depth but does not change its size.
		/// </summary>
		protected Double _viewingDistance = -35;
        /// <summary>
        /// Added to ViewPortHeight to give the visible height, so a larger value shows more of the
        /// scene and chips look smaller.
        /// </summary>
        protected Double _zoomDistance;
        /// <summary>
        /// Controls if Pan, Zoom, and Tilt input is enabled.
        /// </summary>
        public bool EnablePanTiltAndZoom { get; set; }

		protected int _selectedIndex = DefaultSelectedIndex;
		protected Double _tileSize = 2;
		/// <summary>
		/// Index of the chip under the cursor while no drag is active, or -1.
		/// </summary>
		protected int _hoverIndex = -1;

	    bool _isLoaded;

        private List<ColorInfo> _colorList;
        private List<Int32> _lookupList;
        /// <summary>
        /// Ids of display lists compiled by MakeAxisXYZ; _displayListIndex is the next id it will
        /// use.
        /// </summary>
        private readonly List<int> _displayLists = new List<int>();
        int _displayListIndex;
        protected WGLText _textPrinter;

		public ColorPickerControlBase() {
			this.EnablePanTiltAndZoom = true;
		}

        /// <summary>
        /// Defaults to 0, so with no zoom the visible height is clamped to MinViewPortHeight.
        /// </summary>
        public Double ViewPortHeight { get; set; }

        Point lastPos;

		[System.ComponentModel.Category("Selection")]
		public virtual int SelectedColorIndex {
			get { return _selectedIndex; }

			// Runs the OnSelectedIndexChanged hook and repaints even when the value is unchanged;
			// it does not raise the SelectedIndexChanged event, which the mouse handlers raise
			// themselves.
			set {
				_selectedIndex = value;
				OnSelectedIndexChanged();
				Invalidate();
			}
		}

		[System.ComponentModel.Category("Selection")]
		public ColorInfo SelectedColor {
			get {
				// With no list or no valid selection, a default ColorInfo is returned instead of
				// null.
				if(_colorList != null && 0 <= _selectedIndex && _selectedIndex < _colorList.Count) {
					return _colorList[_selectedIndex];
				}

				return new ColorInfo();
			}
		}

        [System.ComponentModel.Category("View")]
        public int TiltRotation {
            get { return _xRot; }

            set {
                int angle = normalizeAngle(value);

                if(angle != _xRot) _xRot = angle;
                Invalidate();
            }
        }

        [System.ComponentModel.Category("View")]
        public int SpinRotation {
            get { return _yRot; }

            set {
                int angle = normalizeAngle(value);

                if(angle != _yRot) _yRot = angle;
                Invalidate();
            }
        }

        [System.ComponentModel.Category("View")]
        public Double ZoomFactor {
            get { return _zoomDistance; }

            set {
                _zoomDistance = value;
                Invalidate();
            }
        }
        [System.ComponentModel.Category("View")]
        public Double XPan {
            get { return _xPan; }
            set {
                if(value != _xPan) _xPan = value;
                Invalidate();
            }
        }
        [System.ComponentModel.Category("View")]
        public Double YPan {
            get { return _yPan; }
            set {
                if(value != _yPan) _yPan = value;
                Invalidate();
            }
        }
        /// <summary>
        /// Brings an angle into 0..360 inclusive: -30 becomes 330 and 725 becomes 5, while 360
        /// stays 360 because only values above 360 are reduced.
        /// </summary>
        protected int normalizeAngle(int angle) {
            while(angle < 0) angle += 360;
            if(angle > 360) angle = angle % 360;

            return angle;
        }

        [System.ComponentModel.Category("Appearance")]
        public Double TileSize {
            get { return _tileSize; }

            set {
                _tileSize = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Left drag turns half a degree per pixel and right drag pans 0.2 units per pixel, with
        /// the Y pan inverted because screen Y grows downward. Casting to int truncates, so a
        /// 1-pixel step turns nothing, while dy = 10 tilts by 5 degrees.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e) {
            int dx = e.X - lastPos.X;
            int dy = e.Y - lastPos.Y;
            Double factor = 0.2;

            if(EnablePanTiltAndZoom && e.Button == MouseButtons.Left) {
                TiltRotation = _xRot + (int)(0.5 * dy);
                SpinRotation = _yRot + (int)(0.5 * dx);
            }
            else if(EnablePanTiltAndZoom && e.Button == MouseButtons.Right) {
                _xPan += dx * factor;
                _yPan += -dy * factor;
            }
			else {
				// With no drag, hover tracking reads the pixel under the cursor; this needs a
				// current GL context whose frame already shows the chips.
				int hit = SelectAt(e.X, e.Y);
				bool hitNew = ((hit != -1) && (_hoverIndex != hit));
				_hoverIndex = hit;

			    Invalidate();
			}

            // Always updated so the next move's delta is measured from this position.
            lastPos = e.Location;
            Invalidate();
            base.OnMouseMove(e);

        }

        /// <summary>
        /// Each standard 120-unit notch changes zoom by 6 units. With ViewPortHeight 0 and zoom 0,
        /// a -120 notch would give height -6, which is not above 5, so it is ignored.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e) {
            Double factor = 0.05;
            if(EnablePanTiltAndZoom) {
                Double delta = e.Delta * factor;
                Double newDelta = delta + _zoomDistance;
                Double portHeight = ViewPortHeight + newDelta;

                if(portHeight > MinViewPortHeight) {
                    _zoomDistance = newDelta;
                }

				Invalidate();
            }

            base.OnMouseWheel(e);
        }

		/// <summary>
		/// A left press on a different chip selects it through SelectedColorIndex and then raises
		/// SelectedIndexChanged; a press on empty space or on the selected chip leaves the
		/// selection as it is.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e) {
			base.OnMouseDown(e);

			if(e.Button == MouseButtons.Left) {
				int hit = SelectAt(e.X, e.Y);

				bool hitNew = ((hit != -1) && (_selectedIndex != hit));

				if(hitNew) {
					this.SelectedColorIndex = hit;
					if(SelectedIndexChanged != null) SelectedIndexChanged(this, null);
				}

				Invalidate();
			}
		}

		/// <summary>
		/// Assigns the field directly, so OnSelectedIndexChanged is not called here. When
		/// OnMouseDown has already selected the chip under the same point, the hit is no longer new
		/// and nothing is raised again.
		/// </summary>
		protected override void OnMouseClick(MouseEventArgs e) {
			base.OnMouseClick(e);

			if(e.Button == MouseButtons.Left) {
				int hit = SelectAt(e.X, e.Y);

				bool hitNew = ((hit != -1) && ( _selectedIndex != hit));

				if(hitNew) {
					_selectedIndex = hit;
					if(SelectedIndexChanged != null) SelectedIndexChanged(this, null);
				}

				Invalidate();
			}
		}

        public event EventHandler SelectedIndexChanged;

        public List<ColorInfo> ColorList {
            get { return _colorList; }
        }

        public override Color BackColor {
            get { return base.BackColor; }
            set {
                base.BackColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Reuses the existing list instance, so a reference taken from ColorList sees the new
        /// contents. A null argument makes AddRange throw.
        /// </summary>
        public void SetColorList(IList<ColorInfo> colorList) {
            if(_colorList != null) {
                _colorList.Clear();
            }
            else {
                _colorList = new List<ColorInfo>();
            }

            _colorList.AddRange(colorList);

            this._hoverIndex = -1;
            // A selection of 7 with a new list of 5 resets to -1; no selection with a list of 3
            // becomes 0; an empty list leaves the selection unchanged.
            if(_selectedIndex >= _colorList.Count) this._selectedIndex = DefaultSelectedIndex;
            else if(0 == _colorList.Count) ;
            else if(DefaultSelectedIndex == _selectedIndex) this._selectedIndex = 0;

            // The lookup is rebuilt before the hook runs, so overrides can already use picking on
            // the new colors.
            UpdateColorLookupList();
            OnColorListChanged();
            Invalidate();
        }
		/// <summary>
		/// Overridable hooks with no base behaviour.
		/// </summary>
		public virtual void OnColorListChanged() { }

		public virtual void OnSelectedIndexChanged() { }

        /// <summary>
        /// Keeps one packed RGB key per color at the same index as _colorList, so a lookup index
        /// can be used directly as a color index. It must be rebuilt whenever the list changes, and
        /// it is left empty while no list has been set.
        /// </summary>
        public void UpdateColorLookupList() {
			if(_lookupList != null) {
				_lookupList.Clear();
			}
			else {
				_lookupList = new List<int>(_colorList != null ? _colorList.Count : 0);
			}

            for(int i = 0; _colorList != null && i < _colorList.Count; i++) {
                _lookupList.Add(ColorInfo.PackedRGB(_colorList[i].R,
                    _colorList[i].G, _colorList[i].B));
            }
        }

		/// <summary>
		/// Select a color from the color chips
		/// </summary>
		/// <param name="x">The port x coordinate to check for selection.</param>
		/// <param name="y">The port y coordinate to check for selection.</param>
		/// <returns>The index of the color swatch that was selected, or -1 if nothing has been selected.</returns>
		public int SelectAt(int x, int y) {
			int index = -1;
			byte r = 0, g = 0, b = 0, a = 0;
			SelectColorAt(x, y, ref r, ref g, ref b, ref a);
			// Alpha is ignored, so only the RGB of the pixel takes part in the match.
			int colorIndex = ColorInfo.PackedRGB(r, g, b);

			// Builds the lookup lazily when SelectAt runs before any list has been set. It is then
			// empty, so nothing is hit.
			if(_lookupList == null) {
				UpdateColorLookupList();
			}
			// IndexOf returns the first match, so duplicate colors always resolve to the lowest
			// index, and a background that has a chip's exact color also counts as a hit on that
			// chip.
			index = _lookupList.IndexOf(colorIndex);

            return index;
		}

		/// <summary>
		/// Returns the color that is under the x and y screen coordinates.
		/// </summary>
		/// <param name="x">The ports x coordinate.</param>
		/// <param name="y">The ports y coordinate.</param>
		/// <param name="r">The red color component that is parsed from the image data</param>
		/// <param name="g">The green color component that is parsed from the image data</param>
		/// <param name="b">The blue color component that is parsed from the image data</param>
		/// <param name="alpha">the alpha component that is parsed from the image data</param>
		/// <returns>The color at the coordinates.</returns>
		public Color SelectColorAt(int x, int y, ref byte r, ref byte g, ref byte b, ref byte alpha) {
		    // The window Y is flipped because GL rows count from the bottom: in a 200-pixel-high
		    // client, y = 10 reads row 190.
		    Color c = Color.Black;
			y = ClientSize.Height - y;

			// Only the first four bytes receive the single RGBA pixel.
			byte[] image = new byte[10];

			OpenTK.Graphics.OpenGL.GL.ReadPixels<byte>(
				x, y, 
				1, 1, 
				PixelFormat.Rgba, 
			PixelType.UnsignedByte, 
				image);

			r = image[0];
			g = image[1];
			b = image[2];
			alpha = image[3];

			return Color.FromArgb(alpha, r, g, b);
		}

		/// <summary>
		/// Only a runtime load enables viewport setup and resize repaints.
		/// </summary>
		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);

			if(!DesignMode) {
				_isLoaded = true;
			}
		}

        /// <summary>
        /// Compiles one display list drawing red X, green Y and blue Z axis lines from the
        /// translated origin, with Z 1.5 times as long, under a -90 degree turn about X. The
        /// returned value is the id after the list just compiled.
        /// </summary>
        private int MakeAxisXYZ(double x, double y, double z, int axisLength) {
            GL.MatrixMode(MatrixMode.Modelview);
            _displayLists.Add(_displayListIndex);
            GL.NewList(_displayListIndex, ListMode.Compile);
            _displayListIndex++;

            GL.PushMatrix();
            Matrix4d modelMatrix;
            GL.GetDouble(GetPName.ModelviewMatrix, out modelMatrix);
            GL.Rotate(-90.0, 1.0, 0.0, 0.0);
            GL.GetDouble(GetPName.ModelviewMatrix, out modelMatrix);
            GL.Translate(x, y, z);
            GL.LineWidth(2.0f);
            GL.Begin(BeginMode.Lines);
            {
                GL.GetDouble(GetPName.ModelviewMatrix, out modelMatrix);
                GL.Color4(1.0, 0.0, 0.0, 1.0);
                GL.Vertex3(0, 0, 0);
                GL.Vertex3(axisLength, 0, 0);

                GL.Color4(0.0, 1.0, 0.0, 1.0);
                GL.Vertex3(0, 0, 0);
                GL.Vertex3(0, axisLength, 0);

                GL.Color4(0.0, 0.0, 1.0, 1.0);
                GL.Vertex3(0, 0, 0);
                GL.Vertex3(0, 0, axisLength * 1.5);

            }
            GL.End();
            GL.PopMatrix();
            GL.EndList();
            return _displayListIndex;
        }

        private void TestMakeText(){
            
        }
		/// <summary>
		/// Corner at (x, y); the quad extends in the positive X and Y directions on the plane z.
		/// </summary>
		protected void DrawFilledRectangle(double x, double y, double z, double width, double height) {
			GL.Begin(BeginMode.Quads);

			GL.Vertex3(x, y, z);
			GL.Vertex3(x + width, y, z);
			GL.Vertex3(x + width, y + height, z);
			GL.Vertex3(x, y + height, z);

			GL.End();
		}

        /// <summary>
        /// Draws a paint chip in the given style.
        /// </summary>
        /// <param name="style">Style to make this paint chip</param>
        /// <param name="chipRadius">The square radius of the chip</param> 
        protected void MakePaintChip(PaintChipStyle style, double chipRadius, double x, double y, double z) {
            // SquareFace passes a side of twice chipRadius with the chip's center. Tetrahedron
            // puts a triangular base at z - depth and an apex at (x, y, z + depth).
            double size, xOffset, yOffset, depth;

            switch(style) {
                default:
                    break;
                case PaintChipStyle.SquareFace:
                    size = chipRadius * 2;
                    UT.DrawFilledCenteredRectangle(x, y, z, size, size);
                    break;
                case PaintChipStyle.Tetrahedron:
                    xOffset = chipRadius;
                    yOffset = chipRadius;
                    depth = chipRadius;

                    // Seven strip vertices give five triangles, base, three sides and base again,
                    // covering all four faces.
                    GL.Begin(BeginMode.TriangleStrip);
                    GL.Vertex3(x - xOffset, y - yOffset, z - depth);
                    GL.Vertex3(x + xOffset, y - yOffset, z - depth);
                    GL.Vertex3(x, y + yOffset, z - depth);
                    GL.Vertex3(x, y + 0, z + depth);
                    GL.Vertex3(x - xOffset, y - yOffset, z - depth);
                    GL.Vertex3(x + xOffset, y - yOffset, z - depth);
                    GL.Vertex3(x, y + yOffset, z - depth);
                    GL.End();
                    break;
            }//end switch

        }

		/// <summary>
		/// The fan starts at the center and then places 501 rim points 0.72 degrees apart; the last
		/// equals the first, which closes the disc.
		/// </summary>
		protected void DrawFilledCircle(double radius, double x, double y, double z) {
			GL.Begin(BeginMode.TriangleFan);

			GL.Vertex3(x, y, z);

			int numSegments = 500;

			for(int i = 0; i < numSegments + 1; i++) {
				double degInRad = i*(360.0/numSegments)*Math.PI / 180.0;
				double currentX = x + radius * Math.Cos(degInRad);
				double currentY = y + radius * Math.Sin(degInRad);

				GL.Vertex3(currentX, currentY, z);
			}
			GL.End();
		}

        /// <summary>
        /// 361 points one degree apart, with the last repeating the first so the outline closes.
        /// </summary>
        protected void DrawCircle(double radius, double x, double y, double z) {
            GL.Begin(BeginMode.LineStrip);

            int numSegments = 360;

            for(int i = 0; i < numSegments + 1; i++) {
                double degInRad = i * (360.0 / numSegments) * Math.PI / 180.0;
                double currentX = x + radius * Math.Cos(degInRad);
                double currentY = y + radius * Math.Sin(degInRad);

                GL.Vertex3(currentX, currentY, z);
            }
            GL.End();
        }

		/// <summary>
		/// The fifth vertex returns to the start to close the outline.
		/// </summary>
		protected void DrawRectangle(double x, double y, double z, double width, double height) {
			GL.Begin(BeginMode.LineStrip);

			GL.Vertex3(x, y, z);
			GL.Vertex3(x + width, y, z);
			GL.Vertex3(x + width, y + height, z);
			GL.Vertex3(x, y + height, z);
			GL.Vertex3(x, y, z);

			GL.End();
		}

		protected override void OnResize(EventArgs e) {
			base.OnResize(e);
			// Resizes that arrive before load, or in the designer, ask for no redraw because there
			// is no usable GL context yet.
			if(!_isLoaded) {
				return;
			}

			Invalidate();
		}

		/// <summary>
		/// The visible height is ViewPortHeight plus zoom, but never less than 5, and the width
		/// follows the aspect ratio: a 400 x 200 client with height 10 shows 20 x 10 units, with
		/// depth clipped to plus or minus 1000.
		/// </summary>
		protected void SetupViewPort() {
			if(!_isLoaded) {
				return;
			}
			MakeCurrent();

			GL.Viewport(this.ClientRectangle);

			float aspect = (float)ClientSize.Width / ClientSize.Height;

			Double height = ViewPortHeight;

			if(ViewPortHeight + _zoomDistance > MinViewPortHeight) {
				height = ViewPortHeight + _zoomDistance;
			}
			else {
				height = MinViewPortHeight;
			}

			GL.MatrixMode(MatrixMode.Projection);
            Matrix4 orthoMatrix;
            Matrix4.CreateOrthographic((float)(aspect * height), (float)height, -1000.0f, 1000.0f, out orthoMatrix);
            GL.LoadMatrix(ref orthoMatrix);

			GL.MatrixMode(MatrixMode.Modelview);
			GL.LoadIdentity();

            GL.MultMatrix(ref _projectionMatrix);
		}

        protected override void Dispose(bool disposing) {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Skipped in the designer; the device context is released before rendering so GL drawing
        /// does not overlap the GDI hold.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e) {
			base.OnPaint(e);

			if(!DesignMode) {
                // The HDC is taken so the outline font can be built on every paint.
                IntPtr hDC = e.Graphics.GetHdc();

				if(_textPrinter == null) {
					this._textPrinter = new WGLText();
				}

				this._textPrinter.MakeOutlineFont(hDC, false);
				e.Graphics.ReleaseHdc(hDC);

                RenderFrame();
			}
		}

        /// <summary>
        /// Clears with BackColor and depth testing, sets the projection, then builds the modelview
        /// as translate by pan and viewing distance, tilt about X, spin about Y and the fixed
        /// matrix, before DrawFrame draws and the buffers swap.
        /// </summary>
        private void RenderFrame() {
            MakeCurrent();
            GL.ClearColor(this.BackColor);
            GL.Enable(EnableCap.DepthTest);
            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadIdentity();
            GL.PushMatrix();
            SetupViewPort();
            GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
            GL.LoadIdentity();

			Double worldPanX = 0, worldPanY = 0; // No Translations implemented

            GL.Translate(worldPanX + _xPan, worldPanY + _yPan, this._viewingDistance);
            GL.Rotate(_xRot, 1.0, 0.0, 0.0);
            GL.Rotate(_yRot, 0.0, 1.0, 0.0);

			GL.MultMatrix(ref _projectionMatrix);

            DrawFrame();
            
            GL.PopMatrix();

            SwapBuffers();
        }

        /// <summary>
        /// Override point for subclasses; it runs with the camera modelview in place and a GL
        /// context current.
        /// </summary>
        public virtual void DrawFrame(){
        }

        /// <summary>
        /// Picks black when r + g + b exceeds 500 and white otherwise: (255, 255, 0) sums to 510
        /// and gives black, while (200, 150, 100) sums to 450 and gives white.
        /// </summary>
        protected static void ContrastingColorWhiteBlack(byte r, byte g, byte b,out byte rout, out byte gout, out byte bout) {
            int t = r + g + b;
            if(t > 500) {
                rout = 0;
                gout = 0;
                bout = 0;
            }else{
                rout = 255;
                gout = 255;
                bout = 255;
            }

        }

	}
}
