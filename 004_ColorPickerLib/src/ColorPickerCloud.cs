/*
 * Draws a rotatable OpenGL view of L*a*b* space as a Windows Forms control, with each color in the
 * inherited ColorList drawn as a paint chip at its X, Y, Z position. DrawFrame sets shared GL
 * state and then draws the axes, the cloud and the selection indicator in that order; the
 * indicator comes last because it briefly replaces the projection matrix and draws in
 * screen-relative coordinates. Hover and selection come from the inherited _hoverIndex and
 * _selectedIndex. Chip size and shape come from _tileSize and _paintChipStyle. The constructor
 * only sets appearance defaults and the starting view values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

using OpenTK;
using OpenTK.Graphics.OpenGL;

using System.Drawing;

namespace ColorPickerLib
{
    /// <summary>
    /// Visualize a cloud of colors in L*a*b* space. 
    /// </summary>

    [ToolboxItem(true)]
    public class ColorPickerCloud : ColorPickerControlBase
    {
        /// <summary>
        /// a* axis color for negative values. Default= green. 
        /// </summary>
        [Category("Appearance")]
        public Color AxisColor_MinusX { get; set; }

        /// <summary>
        /// a* axis color for positive values. Default= red. 
        /// </summary>
        [Category("Appearance")]
        public Color AxisColor_PlusX { get; set; }

        /// <summary>
        /// b* axis color for negative values. Default= blue. 
        /// </summary>
        [Category("Appearance")]
        public Color AxisColor_MinusY { get; set; }

        /// <summary>
        /// b* axis color for positive values. Default= yellow. 
        /// </summary>
        [Category("Appearance")]
        public Color AxisColor_PlusY { get; set; }

        /// <summary>
        /// L* axis color. Default= white. 
        /// </summary>
        [Category("Appearance")]
        public Color AxisColor_Z { get; set; }


        /// <summary>
        /// Label for a* axis negative values. Default= -a*. 
        /// </summary>
        [Category("Appearance")]
        public string AxisLabel_MinusX { get; set; }

        /// <summary>
        /// Label for a* axis positive values. Default= +a*. 
        /// </summary>
        [Category("Appearance")]
        public string AxisLabel_PlusX { get; set; }

        /// <summary>
        /// Label for b* axis negative values. Default= -b*. 
        /// </summary>
        [Category("Appearance")]
        public string AxisLabel_MinusY { get; set; }

        /// <summary>
        /// Label for b* axis positive values. Default= +b*. 
        /// </summary>
        [Category("Appearance")]
        public string AxisLabel_PlusY { get; set; }

        /// <summary>
        /// Label for L* axis. Default= L*. 
        /// </summary>
        [Category("Appearance")]
        public string AxisLabel_Z { get; set; }

        /// <summary>
        /// Sets the green/red, blue/yellow and white axis colors, the axis labels, a black
        /// background and the starting view values for the inherited camera properties.
        /// </summary>
        public ColorPickerCloud()
        {
            // Defaults
            this.AxisColor_MinusX = Color.Green;
            this.AxisColor_PlusX = Color.Red;
            this.AxisColor_MinusY = Color.Blue;
            this.AxisColor_PlusY = Color.Yellow;
            this.AxisColor_Z = Color.White;

            this.AxisLabel_MinusX = "-a*";
            this.AxisLabel_PlusX = "+a*";
            this.AxisLabel_MinusY = "-b*";
            this.AxisLabel_PlusY = "+b*";
            this.AxisLabel_Z = "L*";

            // SpinRotation is also read by DrawAxisLAB to counter-rotate the axis labels, so it
            // affects how the labels face as well as the camera.
            this.TiltRotation = 17;
            this.SpinRotation = 326;
            this.XPan = 0;
            this.YPan = -48.0;
            this.ZoomFactor = 0;
            this.ViewPortHeight = 120;

            // Background color sometimes only gets updated on the designer if the designer is opened and closed.
            this.BackColor = Color.Black;
        }

        #region Drawing Methods
        /// <summary>
        /// Draws contents of the entire scene. 
        /// </summary>
        public override void DrawFrame()
        {
            // Binds this control's GL context so that every GL call below targets this control.
            MakeCurrent();
            GL.MatrixMode(MatrixMode.Modelview);
            GL.ClearColor(this.BackColor);

            // Z depth
            GL.Enable(EnableCap.DepthTest);
            GL.ColorMask(true, true, true, true);

            // Line styles
            GL.Enable(EnableCap.LineSmooth);
            GL.Enable(EnableCap.Blend);
            // Standard alpha blending lets the edges of smoothed lines fade into the background
            // instead of drawing as hard pixels.
            GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
            GL.Hint(HintTarget.LineSmoothHint, HintMode.DontCare);

            // Polygon and point styles
            GL.Enable(EnableCap.PolygonSmooth);
            GL.Hint(HintTarget.PointSmoothHint, HintMode.Nicest);

            // Axes are drawn at the origin with length 50, so a* and b* run from -50 to +50 and
            // the L* rod reaches 105. The translation applied inside DrawAxisLAB is (0,0,0), so
            // the cloud drawn next still sits on the same origin.
            DrawAxisLAB(0, 0, 0, 50);

            DrawColorCloud();
            DrawSelectionIndicator();
        }

        /// <summary>
        /// Draws a list of colors in a cube formation originating at (0,0,0).
        /// </summary>
        public void DrawColorCloud()
        {
            // All offsets are zero, so each chip is drawn at its color's own coordinates.
            double TranslateX = 0.0;
            double TranslateY = 0.0;
            double TranslateZ = 0.0;

            MakeCurrent();
            GL.ClearColor(this.BackColor);
            GL.Enable(EnableCap.DepthTest);
            GL.MatrixMode(MatrixMode.Modelview);
            // An empty list draws nothing and leaves the GL state as it is.
            List<ColorInfo> cl = this.ColorList;
            for (int i = 0; i < cl.Count; i++)
            {
                ColorInfo ci = cl[i];
                // Alpha is forced to 255, so chips are always opaque whatever the color holds.
                GL.Color4(ci.R, ci.G, ci.B, (byte)255);
                double thisTileSize = 1.0;
                double ciX = ci.X;
                double ciY = ci.Y;
                double ciZ = ci.Z;
                // The hovered chip is doubled, and half of the size is passed on: if _tileSize
                // were 4, normal chips get 2 and the hovered chip gets 4.
                if (i == this._hoverIndex)
                    thisTileSize = 2.0;
                MakePaintChip(this._paintChipStyle,
                        thisTileSize * this._tileSize / 2.0,
                        ciX + TranslateX,
                        ciY + TranslateY,
                        ciZ + TranslateZ);

            }
        }
        /// <summary>
        /// Draws the selection indicator. 
        /// </summary>
        public void DrawSelectionIndicator()
        {
            // -1 means nothing is selected. An index at or beyond Count is also skipped, so the
            // ColorList lookup below cannot go out of range.
            if (this._selectedIndex == -1 || this._selectedIndex >= this.ColorList.Count)
                return;
            Matrix4 viewMatrix;
            // The modelview matrix must be read before LoadIdentity resets it, because it is
            // needed later to project the selected chip onto the screen.
            GL.GetFloat(GetPName.ModelviewMatrix, out viewMatrix);

            GL.LoadIdentity();
            GL.ClearColor(this.BackColor);

            byte ContrastingR, ContrastingG, ContrastingB;
            // Picks white or black to contrast with the background. That color is used for the
            // indicator's ring and for its leader line.
            ColorPickerControlBase.ContrastingColorWhiteBlack(this.BackColor.R, this.BackColor.G, this.BackColor.B,
                out ContrastingR, out ContrastingG, out ContrastingB);

            // Move to the front of the drawing order. 
            Matrix4 matProjection;
            Matrix4 viewport;

            // Reads the 3D projection before it is replaced, because the same projection is needed
            // to find where the chip appears.
            GL.GetFloat(GetPName.ProjectionMatrix, out matProjection);
            GL.GetFloat(GetPName.Viewport, out viewport);

            // Get viewport aspect ratio.
            float aspectRatio = (float)this.ClientSize.Width / (float)this.ClientSize.Height;

            Matrix4 orthoProjection;
            // The orthographic volume is 1 unit tall and aspectRatio units wide, so x spans
            // ±aspect/2 and y spans ±0.5. For example, an 800×400 client gives x from -1 to 1.
            Matrix4.CreateOrthographic(aspectRatio * 1.0f, 1.0f, -1000.0f, 1000.0f, out orthoProjection);

            GL.MatrixMode(MatrixMode.Projection);
            // Pushes the 3D projection so that the PopMatrix at the end of this method restores
            // it.
            GL.PushMatrix();
            GL.LoadMatrix(ref orthoProjection);

            GL.Enable(EnableCap.LineSmooth);
            GL.Enable(EnableCap.Blend);
            GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
            GL.Hint(HintTarget.LineSmoothHint, HintMode.DontCare);
            GL.Enable(EnableCap.PolygonSmooth);
            GL.Hint(HintTarget.PointSmoothHint, HintMode.Nicest);

            // Puts the indicator 80% of the way from the center to the top-right corner. With
            // aspect 2, x = 0.8 of a half-width of 1, and y = 0.4 of a half-height of 0.5.
            double ciX = 0.40 * aspectRatio;
            double ciY = 0.40;
            ColorInfo ci = this.ColorList[this._selectedIndex];
            double pointSize = 500;
            GL.Color4(ContrastingR, ContrastingG, ContrastingB, (byte)255);
            // A contrasting disc of radius 0.0535 is drawn first, and the selected color's 0.05
            // disc is drawn over it, which leaves a thin ring around the swatch.
            DrawFilledCircle(1.07 * 0.05, ciX, ciY, pointSize + 0);
            GL.Color4(ci.R, ci.G, ci.B, (byte)255);
            DrawFilledCircle(1.00 * .05, ciX, ciY, pointSize + 1);

            // Project the selected color's dot onto the screen so a line can be drawn to it.
            Vector4 modelVector = new Vector4((float)ci.X, (float)ci.Y, (float)ci.Z, 1.0f);
            // Applies the captured modelview and then the captured projection, in the same order
            // GL uses, to get the chip's projected position.
            Vector4 transformedVector = Vector4.Transform(modelVector, viewMatrix);
            Vector4 projectedVector = Vector4.Transform(transformedVector, matProjection);
            // Maps projected x from -1..1 onto the ortho range ±aspect/2, and y onto ±0.5, so a
            // projected x of 1 lands on the right edge.
            projectedVector.X = projectedVector.X / 2.0f * aspectRatio;
            projectedVector.Y = projectedVector.Y / 2.0f;

            // Draw a line from the selected color indicator to our selected color's dot.
            GL.Color4(ContrastingR, ContrastingG, ContrastingB, (byte)255);
            // Both ends are drawn at z = -1, inside the ±1000 depth range, so the line joins the
            // swatch to the chip on screen.
            GL.Begin(BeginMode.Lines);
            GL.Vertex3(projectedVector.X, projectedVector.Y, -1.0f);
            GL.Vertex3(ciX, ciY, -1.0);
            GL.End();

            // Restores the 3D projection for the next frame. The modelview stays at identity until
            // the next frame sets it again.
            GL.PopMatrix();
            GL.MatrixMode(MatrixMode.Modelview);
        }

        /// <summary>
        /// Draws the L*a*b* axes. 
        /// </summary>
        public void DrawAxisLAB(double x, double y, double z, int axisLength)
        {
            double rodLength = (double)axisLength * 2.1;
            double offset = 2.0;
            double labelOffset = 2.0;
            double arrowStemLength = 7.0;
            double arrowHeadLength = 5.0;

            GL.MatrixMode(MatrixMode.Modelview);

            GL.Translate(x, y, z);

            GL.LineWidth(2);

            // Draw the short lines first so they'll be in front of the tiny color cube. 
            GL.Begin(BeginMode.Lines);
            {
                GL.Color4(this.AxisColor_MinusX.R, AxisColor_MinusX.G, AxisColor_MinusX.B, (byte)255);
                GL.Vertex3(0, 0, 0);
                GL.Vertex3(-axisLength, 0, 0);
            }
            {
                GL.Color4(this.AxisColor_PlusX.R, AxisColor_PlusX.G, AxisColor_PlusX.B, (byte)255);
                GL.Vertex3(0, 0, 0);
                GL.Vertex3(+axisLength, 0, 0);
            }
            {
                GL.Color4(this.AxisColor_MinusY.R, AxisColor_MinusY.G, AxisColor_MinusY.B, (byte)255);
                GL.Vertex3(0, 0, 0);
                GL.Vertex3(0, -axisLength, 0);
            }
            {
                GL.Color4(this.AxisColor_PlusY.R, this.AxisColor_PlusY.G, this.AxisColor_PlusY.B, (byte)255);
                GL.Vertex3(0, 0, 0);
                GL.Vertex3(0, +axisLength, 0);

            }
            {
                GL.Color4(this.AxisColor_Z.R, this.AxisColor_Z.G, this.AxisColor_Z.B, (byte)255);
                GL.Vertex3(0, 0, 0);
                // L* uses the longer rod so it reaches well above the a*b* plane.
                GL.Vertex3(0.0, 0.0, rodLength);
            }
            GL.End();

            // One +x cone call is reused for every direction: each 90° turn about z moves it to
            // +b*, then -a*, then -b*. The push/pop undoes the 270° that builds up.
            GL.PushMatrix();
            {   // Draw arrow heads at the ends of the lines.
                GL.Color4(this.AxisColor_PlusX.R, this.AxisColor_PlusX.G, this.AxisColor_PlusX.B, (byte)255);
                UT.DrawCone(axisLength, 0, 0, arrowHeadLength, arrowHeadLength * .3);
                GL.Color4(this.AxisColor_PlusY.R, this.AxisColor_PlusY.G, this.AxisColor_PlusY.B, (byte)255);
                GL.Rotate(90.0, 0, 0, 1);
                UT.DrawCone(axisLength, 0, 0, arrowHeadLength, arrowHeadLength * .3);
                GL.Color4(this.AxisColor_MinusX.R, this.AxisColor_MinusX.G, this.AxisColor_MinusX.B, (byte)255);
                GL.Rotate(90.0, 0, 0, 1);
                UT.DrawCone(axisLength, 0, 0, arrowHeadLength, arrowHeadLength * .3);
                GL.Color4(this.AxisColor_MinusY.R, this.AxisColor_MinusY.G, this.AxisColor_MinusY.B, (byte)255);
                GL.Rotate(90.0, 0, 0, 1);
                UT.DrawCone(axisLength, 0, 0, arrowHeadLength, arrowHeadLength * .3);
            }
            GL.PopMatrix();

            GL.PushMatrix();
            {   // Third arrow
                GL.Color4(this.AxisColor_Z.R, this.AxisColor_Z.G, this.AxisColor_Z.B, (byte)255);
                // A -90° turn about y carries +x onto +z, so the cone sits at the tip of the L*
                // rod at rodLength.
                GL.Rotate(-90, 0.0f, 1.0f, 0.0f);
                UT.DrawCone(rodLength, 0, 0, arrowHeadLength, arrowHeadLength * .3);
            }
            GL.PopMatrix();
            {   // Axis labels.
                GL.PushMatrix();
                // A 90° turn about x maps local y onto world +z. Inside this block, local y is the
                // L* direction and local xz is the a*b* plane.
                GL.Rotate(90.0, 1, 0, 0);
                {   // Draw negative x axis labels.
                    // The second push pairs with the PopMatrix just below. The first push pairs
                    // with the last PopMatrix of this method.
                    GL.PushMatrix();
                    GL.PushMatrix();
                    // The -a* label sits at -(50+2)-7 = -59, while the +a* label sits at +52.
                    GL.Translate(-(axisLength + offset) - arrowStemLength, 0, 0);
                    // Counter-rotates about the L* axis by SpinRotation before scaling the label
                    // text by 2.
                    GL.Rotate(-SpinRotation, 0, 1, 0);
                    GL.Scale(labelOffset, labelOffset, labelOffset);
                    this._textPrinter.TextOut_Bitmap(AxisLabel_MinusX, this.AxisColor_MinusX);
                    GL.PopMatrix();

                    // Draw positive x axis labels.
                    GL.PushMatrix();
                    GL.Translate((axisLength + offset), 0, 0);
                    GL.Rotate(-SpinRotation, 0, 1, 0);
                    GL.Scale(labelOffset, labelOffset, labelOffset);
                    this._textPrinter.TextOut_Bitmap(AxisLabel_PlusX, this.AxisColor_PlusX);
                    GL.PopMatrix();
                }
                {
                    GL.PushMatrix();
                    // This 90° turn about the L* axis carries x onto +b*, so the same translate
                    // pattern places the b* labels.
                    GL.Rotate(90, 0, 1, 0);
                    GL.Translate((axisLength + offset), 0, 0);
                    // The net turn is 90 + 270 - SpinRotation = 360 - SpinRotation, which is the
                    // same counter-rotation the a* labels get.
                    GL.Rotate(270 - SpinRotation, 0, 1, 0);
                    GL.Scale(labelOffset, labelOffset, labelOffset);
                    this._textPrinter.TextOut_Bitmap(AxisLabel_PlusY, this.AxisColor_PlusY);
                    GL.PopMatrix();
                    GL.PushMatrix();
                    GL.Rotate(90, 0, 1, 0);
                    GL.Translate(-(axisLength + offset) - arrowStemLength, 0, 0);
                    GL.Rotate(270 - SpinRotation, 0, 1, 0);
                    GL.Scale(labelOffset, labelOffset, labelOffset);
                    this._textPrinter.TextOut_Bitmap(AxisLabel_MinusY, this.AxisColor_MinusY);
                    GL.PopMatrix();
                }
                {
                    GL.PushMatrix();
                    GL.Rotate(-SpinRotation, 0, 1, 0);
                    // Local y maps to world z, so this label sits just above the L* arrow at
                    // rodLength + 2 = 107 and is scaled by 2.
                    this._textPrinter.TextOut_Bitmap(0.0, rodLength + offset, 0.0, AxisLabel_Z, this.AxisColor_Z, labelOffset);
                    GL.PopMatrix();
                }
                // These two pops close the label block's pushes from above, which returns the
                // modelview matrix to the state it had after the translate at the start of this
                // method.
                GL.PopMatrix();
                GL.PopMatrix();
            }
        }
        #endregion
    }
}
