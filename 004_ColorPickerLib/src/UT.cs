/*
 * Static immediate-mode OpenGL helpers that emit vertices between GL.Begin and GL.End for circles,
 * plain, centered and rounded rectangles, a page shape rounded only on its right side, and a cone.
 * They also provide small numeric helpers for interpolation, wrapping and degree conversion. The
 * curved shapes share MaxAngleBetweenDivision to decide how many segments approximate each arc.
 * Every draw call uses whatever color and matrices are current, except DrawPage, which sets its
 * own colors and reads the modelview matrix.
 */
using System.Drawing;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using System;

namespace ColorPickerLib
{
    public class UT
    {
        /// <summary>
        /// Target angular size in degrees of one arc segment; a quarter arc gets (int)(90 / 5 +
        /// 0.5) = 18 segments and the cone's full circle gets 72.
        /// </summary>
        static double MaxAngleBetweenDivision = 5;

        #region Circles 

        public static void DrawCircle(double radius, double x, double y, double z)
        {
            GL.Begin(BeginMode.LineStrip);
            int steps = 360; //or any number you want, it's the number of vertex of the polygon
            // Runs steps + 1 times so vertex 360 lands at 360 degrees, repeating the first point
            // and closing the line strip.
            for (int i = 0; i < steps + 1; i++)
            {
                double angle = i * (360.0 / steps);
                double rad = (angle * Math.PI) / 180d;
                double px = x + radius * Math.Cos(rad);
                double py = y + radius * Math.Sin(rad);
                GL.Vertex3(px, py, z);
            }
            GL.End();
        }
        public static void DrawFilledCircle(double radius, double x, double y, double z)
        {
            GL.Begin(BeginMode.TriangleFan);
            // The fan's first vertex is the center, so every following rim pair forms one
            // triangle; 501 rim vertices close the disc.
            GL.Vertex3(x, y, z);
            int steps = 500; //or any number you want, it's the number of vertex of the polygon
            for (int i = 0; i < steps + 1; i++)
            {
                double angle = i * (360.0 / steps);
                double rad = (angle * Math.PI) / 180d;
                double px = x + radius * Math.Cos(rad);
                double py = y + radius * Math.Sin(rad);
                GL.Vertex3(px, py, z);
            }
            GL.End();
        }
        #endregion

        #region Rectangles

        public static void DrawRectangle(double x, double y, double z, double width, double height)
        {
            GL.Begin(BeginMode.LineStrip);
            GL.Vertex3(x, y, z);
            GL.Vertex3(x + width, y, z);
            GL.Vertex3(x + width, y + height, z);
            GL.Vertex3(x, y + height, z);
            // Repeats the first corner so the open line strip closes into a full outline.
            GL.Vertex3(x, y, z);
            GL.End();
        }

        public static void DrawFilledRectangle(double x, double y, double z, double width, double height)
        {
            GL.Begin(BeginMode.Quads);            
            GL.Vertex3(x, y, z);
            GL.Vertex3(x + width, y, z);
            GL.Vertex3(x + width, y + height, z);
            GL.Vertex3(x, y + height, z);
            GL.End();
        }

        public static void DrawFilledCenteredRectangle(double x, double y, double z, double width, double height)
        {
            GL.Begin(BeginMode.Quads);
            double halfwidth = width / 2;
            double halfheight = height / 2;
            // The x and y arguments are the center here, so width 4 at x = 10 spans 8 to 12.
            GL.Vertex3(x - halfwidth, y - halfheight, z);
            GL.Vertex3(x + halfwidth, y - halfheight, z);
            GL.Vertex3(x + halfwidth, y + halfheight, z);
            GL.Vertex3(x - halfwidth, y + halfheight, z);
            GL.End();
        }

        public static void DrawCenteredRectangle(double x, double y, double z, double width, double height)
        {
            GL.Begin(BeginMode.LineStrip);
            double halfwidth = width / 2;
            double halfheight = height / 2;
            GL.Vertex3(x - halfwidth, y - halfheight, z);
            GL.Vertex3(x + halfwidth, y - halfheight, z);
            GL.Vertex3(x + halfwidth, y + halfheight, z);
            GL.Vertex3(x - halfwidth, y + halfheight, z);
            GL.Vertex3(x - halfwidth, y - halfheight, z);
            GL.End();
        }

        public static void DrawFilledRectangleWithRoundedCorners(double x0, double y0, double z0, double width, double height, double cornerRadius)
        {
            var r = cornerRadius;
            var z = z0;
            // A zero or negative radius leaves no arcs to draw, so the plain filled rectangle is
            // used instead.
            if (cornerRadius <= 0)
            {
                DrawFilledRectangle(x0, y0, z0, width, height);
                return;
            }

            // Drawing horizontal strip
            GL.Begin(BeginMode.Quads);
            // Middle band across the full width, between y0 + r and y0 + height - r; the other two
            // bands and the corner fans fill the rest.
            GL.Vertex3(x0, y0 + r, z);
            GL.Vertex3(x0 + width, y0 + r, z);
            GL.Vertex3(x0 + width, y0 + (height - r), z);
            GL.Vertex3(x0, y0 + (height - r), z);
            GL.Vertex3(x0 + width, y0 + r, z);
            GL.End();

            // Drawing vertical strip
            GL.Begin(BeginMode.Quads);
            // Bottom band from y0 to y0 + r, inset by r on both sides so it meets the corner fans
            // without overlapping them.
            GL.Vertex3(x0 + r, y0, z);
            GL.Vertex3(x0 + (width - r), y0, z);
            GL.Vertex3(x0 + (width - r), y0 + r, z);
            GL.Vertex3(x0 + r, y0 + r, z);
            GL.Vertex3(x0 + r, y0, z);
            GL.End();

            GL.Begin(BeginMode.Quads);
            // Top band from y0 + height - r to y0 + height, inset like the bottom band.
            GL.Vertex3(x0 + r, y0 + (height - r), z);
            GL.Vertex3(x0 + (width - r), y0 + (height - r), z);
            GL.Vertex3(x0 + (width - r), y0 + (height), z);
            GL.Vertex3(x0 + r, y0 + height, z);
            GL.Vertex3(x0 + r, y0 + (height - r), z);
            GL.End();

            // Draw Corners
            var corners = new double[4, 2];
            // Arc centers are inset by r from each corner and listed counter-clockwise from
            // top-right (with y up), matching start angles of 0, 90, 180 and 270 degrees for j = 0
            // to 3.
            corners[0, 0] = x0 + (width - r); corners[0, 1] = y0 + (height - r);
            corners[1, 0] = x0 + (r); corners[1, 1] = y0 + (height - r);
            corners[2, 0] = x0 + (r); corners[2, 1] = y0 + (r);
            corners[3, 0] = x0 + (width - r); corners[3, 1] = y0 + (r);
            for (int j = 0; j < 4; j++)
            {
                GL.Begin(BeginMode.TriangleFan);
                var x = corners[j, 0];
                var y = corners[j, 1];
                GL.Vertex3(x, y, z);

                var angle0 = Math.PI / 2;
                // Corner j sweeps from j * 90 degrees through the next 90, so j = 2 at the
                // bottom-left covers 180 to 270 degrees.
                var angleStart = j * angle0;
                var steps = (int)(((90) / MaxAngleBetweenDivision) + 0.5);
                for (int i = 0; i <= steps; i++)
                {
                    var angle = angleStart + (i * angle0 / steps);
                    var xx = x + (r * Math.Cos(angle));
                    var yy = y + (r * Math.Sin(angle));
                    GL.Vertex3(xx, yy, z);
                }
                GL.End();
            }
        }

        public static void DrawRectangleWithRoundedCorners(double x0, double y0, double z0, double width, double height, double cornerRadius)
        {
            var r = cornerRadius;
            if (cornerRadius <= 0)
            {
                DrawRectangle(x0, y0, z0, width, height);
                return;
            }
            // Draw Corners
            var corners = new double[4, 2];
            corners[0, 0] = x0 + (width - r); corners[0, 1] = y0 + (height - r);
            corners[1, 0] = x0 + (r); corners[1, 1] = y0 + (height - r);
            corners[2, 0] = x0 + (r); corners[2, 1] = y0 + (r);
            corners[3, 0] = x0 + (width - r); corners[3, 1] = y0 + (r);

            // One line loop joins all four arcs; the straight sides come from the jumps between
            // arcs, such as arc 0 ending at (x0 + width - r, y0 + height) and arc 1 starting at
            // (x0 + r, y0 + height), which draws the top edge.
            GL.Begin(BeginMode.LineLoop);
            for (int j = 0; j < 4; j++)
            {
                var x = corners[j, 0];
                var y = corners[j, 1];
                var angle0 = Math.PI / 2;
                var angleStart = j * angle0;
                var steps = (int)(((90) / MaxAngleBetweenDivision) + 0.5);
                for (int i = 0; i <= steps; i++)
                {
                    var angle = angleStart + (i * angle0 / steps);
                    var xx = x + (r * Math.Cos(angle));
                    var yy = y + (r * Math.Sin(angle));
                    GL.Vertex3(xx, yy, z0);
                }
            }
            GL.End();
        }
        #endregion

        public static void DrawPage(double x0, double y0, double width, double height, double cornerRadius, Color fillColor, Color borderColor)
        {
            var r = cornerRadius;
            var z = 0;
            // Color components are the Color struct's 0 to 255 values.
            GL.Color4(fillColor.R, fillColor.G, fillColor.B, fillColor.A);
            GL.Begin(BeginMode.Quads);
            // Left body reaches from x0 to x0 + width - r over the full height, so the left
            // corners stay square.
            GL.Vertex3(x0, y0, z);
            GL.Vertex3(x0 + width - r, y0, z);
            GL.Vertex3(x0 + width - r, y0 + height, z);
            GL.Vertex3(x0, y0 + height, z);
            GL.Vertex3(x0, y0, z);
            GL.End();

            GL.Begin(BeginMode.Quads);
            // Right strip covers the rest of the width but stops r short of top and bottom, where
            // the corner fans go.
            GL.Vertex3(x0 + (width - r), y0 + r, z);
            GL.Vertex3(x0 + (width), y0 + (r), z);
            GL.Vertex3(x0 + (width), y0 + (height - r), z);
            GL.Vertex3(x0 + (width - r), y0 + (height - r), z);
            GL.Vertex3(x0 + (width - r), y0 + r, z);
            GL.End();

            // Draw Corners
            var corners = new double[2, 3];
            // Third column holds the start angle in degrees: 270 sweeps the bottom-right corner to
            // 360, and row 1 keeps the array default of 0, so the top-right corner sweeps 0 to 90.
            corners[0, 0] = x0 + (width - r); corners[0, 1] = y0 + (r); corners[0, 2] = 270;
            corners[1, 0] = x0 + (width - r); corners[1, 1] = y0 + (height-r);
            // 18 segments per quarter with the default division of 5 degrees.
            var steps = (int)(((90) / MaxAngleBetweenDivision) + 0.5);
            for (int j = 0; j < 2; j++)
            {
                GL.Begin(BeginMode.TriangleFan);
                var x = corners[j, 0];
                var y = corners[j, 1];
                var angleStart = corners[j, 2];
                GL.Vertex3(x, y, z);

                var angle0 = 90.0;
                for (int i = 0; i <= steps; i++)
                {
                    var angle = angleStart + (i * angle0 / steps);
                    var angleR = DegreesToRadians(angle);
                    var xx = x + (r * Math.Cos(angleR));
                    var yy = y + (r * Math.Sin(angleR));
                    GL.Vertex3(xx, yy, z);
                }
                GL.End();
            }

            // Update border color...
            Matrix4 mv;
            // The sign of Z in the modelview matrix's third row picks which way the border is
            // moved off the z = 0 fill plane, so the outline is drawn at a depth slightly apart
            // from the fill.
            GL.GetFloat(GetPName.ModelviewMatrix, out mv);
            var row2 = mv.Row2;
            var positive = row2.Z > 0;
            var deltaZ = 0.05;
            var zb = positive ? deltaZ : -deltaZ;

            GL.Color4(borderColor.R, borderColor.G, borderColor.B, borderColor.A);
            GL.Begin(BeginMode.LineLoop);
            // The loop traces the bottom-right arc, then the top-right arc, then the two left
            // corners added after it, and closes back to (x0 + width - r, y0).
            for (int j = 0; j < 2; j++)
            {
                var x = corners[j, 0];
                var y = corners[j, 1];
                var angleStart = corners[j, 2];
                var angle0 = 90.0;
                for (int i = 0; i <= steps; i++)
                {
                    var angle = angleStart + (i * angle0 / steps);
                    var angleR = DegreesToRadians(angle);
                    var xx = x + (r * Math.Cos(angleR));
                    var yy = y + (r * Math.Sin(angleR));
                    GL.Vertex3(xx, yy, zb);
                }
            }
            GL.Vertex3(x0, y0 + height, zb);
            GL.Vertex3(x0, y0, zb);
            GL.End();
        }

        public static double DegreesToRadians(double degrees)
        {
            // For example 180 degrees gives Math.PI and 90 gives Math.PI / 2.
            var result = degrees * Math.PI / 180;
            return result;
        }

        public static void DrawCone(double x, double y, double z, double coneHeight, double radius)
        {
            GL.Begin(BeginMode.TriangleFan);
            // Apex at (x, y, z); the base ring lies coneHeight back along -x in the YZ plane, so
            // the cone points toward +x.
            GL.Vertex3(x, y, z);
            
            // (int)(360 / 5 + 0.5) = 72 segments, with vertex 72 repeating vertex 0 to close the
            // fan.
            int steps = (int)(((360) / MaxAngleBetweenDivision) + 0.5);
            for (int i = 0; i < steps + 1; i++)
            {
                double angle = i * (360.0 / steps);
                double rad = (angle * Math.PI) / 180d;
                double py = y + radius * Math.Cos(rad);
                double pz = z + radius * Math.Sin(rad);
                GL.Vertex3(x - coneHeight, py, pz);
            }
            GL.End();
        }

        public static bool LinearInterpolate(double x, double x0, double y0, double x1, double y1, out double y)
        {
            y = 0;
            var dx = x1 - x0;
            var dy = y1 - y0;
            // Equal x values give no slope; y stays 0 and false tells the caller no value was
            // produced.
            if (dx == 0) return false;

            // Example: x = 2 between (0, 10) and (4, 30) gives slope 5 and y = 10 + 2 * 5 = 20; x
            // outside x0 to x1 extrapolates on the same line.
            y = y0 + ((x - x0) * (dy / dx));
            return true;
        }

        public static double NormalizedMod(double v, double range)
        {            
            // Adding range first lets one negative turn wrap, so v = -30 with range 360 gives 330;
            // C# % keeps the dividend's sign, so v below -range still yields a negative result.
            var t = (v + range) % range;
            return t;
        }

    }
}
