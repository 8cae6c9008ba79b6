/*
 * Draws simple solids in OpenGL immediate mode through OpenTK, approximating each circle by a
 * fixed number of angular steps. There are three shapes: an open tube, a capped cylinder, and a
 * surface swept around the z axis from a profile of radius/height points. Each method issues its
 * own GL.Begin/GL.End pairs. This means it must be called while a GL context is current and while
 * no other Begin block is open, and the caller sets color and transforms beforehand. Circles lie
 * in planes of constant z and are centered on the given x and y.
 */
using System;
using OpenTK.Graphics.OpenGL;
using System.Windows.Media.Media3D;

namespace ColorPickerLib
{
    class Solids
    {
        /// <summary>
        /// Sets the angular resolution of every shape. With 5 degrees, 360/5 + 0.5 truncates to 72
        /// segments.
        /// </summary>
        static double MaxAngleBetweenDivision = 5.0;

        public static void DrawTube(double x, double y, double z,
            double radius, double length)
        {
            int angles = (int)(360.0 / MaxAngleBetweenDivision + 0.5);
            double endX = x + radius;
            double endY = y;
            double endZ = z;

            // Vertices alternate between bottom and top at each angle, from 0 degrees through 360
            // degrees. The last pair therefore repeats the first and closes the strip. No normals
            // are emitted. Because the angle increases here, under OpenGL's default
            // counter-clockwise front face the front sides face the axis.
            GL.Begin(BeginMode.TriangleStrip);
            GL.Vertex3(endX, endY, endZ);
            GL.Vertex3(endX, endY, endZ + length);
            for (int i = 1; i <= angles; ++i)
            {
                double angDeg = i * 360.0/angles;
                double angRad = UT.DegreesToRadians(angDeg);
                endX = x + radius*Math.Cos(angRad);
                endY = y + radius*Math.Sin(angRad);
                GL.Vertex3(endX, endY, endZ);
                GL.Vertex3(endX, endY, endZ + length);
            }
            GL.End();

        }
        
        public static void DrawCylinder(double x0, double y0, double z0,
            double radius, double length)
        {
            double angDeg=0.0;

            // base at z0
            int angles = (int)(360.0/MaxAngleBetweenDivision + 0.5);
            double endX=x0 + radius;
            double endY=y0;
            double endZ=z0;

            GL.Begin(BeginMode.TriangleStrip);
            GL.Vertex3(endX, endY, endZ);
            endZ=z0 + length;
            GL.Vertex3(endX, endY, endZ);
            for (int v=1; v<=angles; ++v)
            {
                // The angle runs from 355 degrees down to 0, the reverse of DrawTube, so under the
                // default counter-clockwise front face the side faces outward.
                angDeg = (angles-v)*360.0/angles;
                double angRad=UT.DegreesToRadians(angDeg);
                double ca=Math.Cos(angRad);
                double sa=Math.Sin(angRad);
                endX=x0 + radius*ca;
                endY=y0 + radius*sa;
                endZ=z0;
                GL.Vertex3(endX, endY, endZ);
                // The normal is set after the bottom vertex, so it is the current normal for the
                // top vertex that follows and for later vertices until it is changed.
                GL.Normal3(ca, sa, 0.0);
                endZ=z0 + length;
                GL.Vertex3(endX, endY, endZ);
            }
            GL.End();

            // top at z0+length
            GL.Begin(BeginMode.TriangleFan);
            endZ=z0+length;
            GL.Vertex3(x0, y0, endZ);
            for (int a=0; a<=angles; ++a)
            {
                angDeg=(a*360.0)/angles;
                double angRad=UT.DegreesToRadians(angDeg);
                endX=x0 + radius*Math.Cos(angRad);
                endY=y0 + radius*Math.Sin(angRad);
                GL.Vertex3(endX, endY, endZ);
            }
            GL.End();

            // bottom at z0
            GL.Begin(BeginMode.TriangleFan);
            endZ=z0;
            GL.Vertex3(x0, y0, endZ);
            for (int v=0; v<=angles; ++v)
            {
                angDeg=(angles-v)*360.0/angles;
                double angRad=UT.DegreesToRadians(angDeg);
                endX=x0 + radius*Math.Cos(angRad);
                endY=y0 + radius*Math.Sin(angRad);
                GL.Vertex3(endX, endY, endZ);
            }
            GL.End();
        }

        public static void DrawSurfaceOfRevolution(
            double x0, double y0, double z0,
            double[,] xzProfile, bool capEnds)
        {
            int angles=(int)(360.0/MaxAngleBetweenDivision + 0.5);
            // Assumes two columns per row (radius, z offset). A 3x2 profile has Length 6, which
            // gives 3 rows and 2 bands.
            int param=xzProfile.Length/2;
            for (int i=0; i<param-1; ++i)
            {
                // Each pair of consecutive profile rows becomes one triangle strip band, with row
                // i as the lower edge and row i+1 as the upper edge. A row with radius 0 collapses
                // its edge to a point on the axis.
                GL.Begin(BeginMode.TriangleStrip);
                double radius, endX, endY, endZ;

                radius=xzProfile[i, 0];
                endX=x0 + radius;
                endY=y0;
                endZ=z0 + xzProfile[i, 1];
                GL.Vertex3(endX, endY, endZ);

                radius=xzProfile[i+1, 0];
                endX=x0 + radius;
                endY=y0;
                endZ=z0 + xzProfile[i+1, 1];
                GL.Vertex3(endX, endY, endZ);

                for (int a=1; a<=angles; ++a)
                {
                    // Uses the same descending angle order as the cylinder side, so each band
                    // winds the same way.
                    double angDeg=(angles-a)*360.0/angles;
                    double angRad=UT.DegreesToRadians(angDeg);
                    double ca=Math.Cos(angRad);
                    double sa=Math.Sin(angRad);

                    radius=xzProfile[i, 0];
                    endX=x0 + radius*ca;
                    endY=y0 + radius*sa;
                    endZ=z0 + xzProfile[i, 1];
                    GL.Vertex3(endX, endY, endZ);
                    GL.Normal3(ca, sa, 0.0);

                    radius=xzProfile[i+1, 0];
                    endX=x0 + radius*ca;
                    endY=y0 + radius*sa;
                    endZ=z0 + xzProfile[i+1, 1];
                    GL.Vertex3(endX, endY, endZ);
                }
                GL.End();
            }

            if (capEnds)
            {
                // cap at top, new colspace
                GL.Begin(BeginMode.TriangleFan);
                double radius=xzProfile[param-1, 0];
                double endX=x0 + radius;
                double endY=y0;
                double endZ=z0+xzProfile[param-1, 1];
                GL.Vertex3(endX, endY, endZ);
                for (int a=0; a<=angles; ++a)
                {
                    double angDeg=a*360.0/angles;
                    double angRad=UT.DegreesToRadians(angDeg);
                    endX=x0 + radius*Math.Cos(angRad);
                    endY=y0 + radius*Math.Sin(angRad);
                    GL.Vertex3(endX, endY, endZ);
                }
                GL.End();
            }

            if (capEnds)
            {
                // cap at bottom, new colspace
                GL.Begin(BeginMode.TriangleFan);
                double radius=xzProfile[0, 0];
                double endX=x0 + radius;
                double endY=y0;
                double endZ=z0+xzProfile[0, 1];
                GL.Vertex3(endX, endY, endZ);
                for (int a=0; a<=angles; ++a)
                {
                    double angDeg=(angles-a)*360.0/angles;
                    double angRad=UT.DegreesToRadians(angDeg);
                    endX=x0 + radius*Math.Cos(angRad);
                    endY=y0 + radius*Math.Sin(angRad);
                    GL.Vertex3(endX, endY, endZ);
                }
                GL.End();
            }
        }
    }
}
