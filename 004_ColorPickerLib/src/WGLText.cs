using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;

using OpenTK.Graphics.OpenGL;

namespace ColorPickerLib
{
    /// <summary>
    /// Writes text into the GL views from display lists of font glyphs, one list per character code 0-255.
    /// On Windows the lists come from the window's device context through wglUseFontBitmaps (raster text) and
    /// wglUseFontOutlines (3D glyphs one unit high); on X11, where there is no WGL, both kinds of text are
    /// drawn with bitmap glyphs of the X server's "fixed" font (glXUseXFont).
    /// </summary>
    public class WGLText
    {
        const int GlyphCount = 256;
        const int WGL_FONT_POLYGONS = 1;

        int _bitmapListBase;
        int _outlineListBase;

        bool IsFontMade
        {
            get { return _bitmapListBase != 0; }
        }

        /// <summary>
        /// Builds the glyph lists in the current GL context, once: later calls do nothing unless rebuild is set.
        /// </summary>
        public void MakeOutlineFont(IntPtr hDC, bool rebuild)
        {
            if (IsFontMade && !rebuild)
                return;
            DeleteLists();
            _bitmapListBase = GL.GenLists(GlyphCount);
            if (OpenTK.Configuration.RunningOnWindows)
            {
                IntPtr font = CreateFont(-12, 0, 0, 0, 400, 0, 0, 0, 0, 0, 0, 0, 0, "Arial");
                IntPtr oldFont = SelectObject(hDC, font);
                wglUseFontBitmaps(hDC, 0, GlyphCount, _bitmapListBase);
                _outlineListBase = GL.GenLists(GlyphCount);
                wglUseFontOutlines(hDC, 0, GlyphCount, _outlineListBase, 0f, 0.1f, WGL_FONT_POLYGONS,
                    new GlyphMetricsFloat[GlyphCount]);
                SelectObject(hDC, oldFont);
                DeleteObject(font);
            }
            else
            {
                IntPtr display = glXGetCurrentDisplay();
                glXUseXFont(XLoadFont(display, "fixed"), 0, GlyphCount, _bitmapListBase);
                _outlineListBase = _bitmapListBase;
            }
        }

        /// <summary>Raster text whose first character starts at the origin of the current model view.</summary>
        public void TextOut_Bitmap(string text, Color color)
        {
            TextOut_Bitmap(0, 0, 0, text, color, 0);
        }

        /// <summary>Raster text starting offset to the right of the point (x, y, z).</summary>
        public void TextOut_Bitmap(double x, double y, double z, string text, Color color, double offset)
        {
            if (!IsFontMade)
                return;
            GL.Color4(color.R, color.G, color.B, color.A);
            GL.RasterPos3(x + offset, y, z);
            CallLists(_bitmapListBase, text);
        }

        /// <summary>3D glyphs one unit high, written along x from the origin of the current model view.</summary>
        public void TextOut_Outline(string text, Color color)
        {
            TextOut_Outline(0, 0, 0, text, color, 0);
        }

        /// <summary>3D glyphs written from the point (x, y, z), lifted by depth along z.</summary>
        public void TextOut_Outline(double x, double y, double z, string text, Color color, double depth)
        {
            if (!IsFontMade)
                return;
            if (_outlineListBase == _bitmapListBase)
            {
                TextOut_Bitmap(x, y, z + depth, text, color, 0);
                return;
            }
            GL.PushMatrix();
            GL.Translate(x, y, z + depth);
            GL.Color4(color.R, color.G, color.B, color.A);
            CallLists(_outlineListBase, text);
            GL.PopMatrix();
        }

        static void CallLists(int listBase, string text)
        {
            if (string.IsNullOrEmpty(text))
                return;
            byte[] codes = Encoding.GetEncoding("iso-8859-1").GetBytes(text);
            GL.PushAttrib(AttribMask.ListBit);
            GL.ListBase(listBase);
            GL.CallLists(codes.Length, ListNameType.UnsignedByte, codes);
            GL.PopAttrib();
        }

        void DeleteLists()
        {
            if (_outlineListBase != 0 && _outlineListBase != _bitmapListBase)
                GL.DeleteLists(_outlineListBase, GlyphCount);
            if (_bitmapListBase != 0)
                GL.DeleteLists(_bitmapListBase, GlyphCount);
            _bitmapListBase = 0;
            _outlineListBase = 0;
        }

        [StructLayout(LayoutKind.Sequential)]
        struct GlyphMetricsFloat
        {
            public float BlackBoxX;
            public float BlackBoxY;
            public float OriginX;
            public float OriginY;
            public float CellIncX;
            public float CellIncY;
        }

        [DllImport("opengl32.dll", CharSet = CharSet.Auto)]
        static extern bool wglUseFontBitmaps(IntPtr hDC, int first, int count, int listBase);

        [DllImport("opengl32.dll", CharSet = CharSet.Auto)]
        static extern bool wglUseFontOutlines(IntPtr hDC, int first, int count, int listBase, float deviation,
            float extrusion, int format, [Out] GlyphMetricsFloat[] metrics);

        [DllImport("gdi32.dll", CharSet = CharSet.Auto)]
        static extern IntPtr CreateFont(int height, int width, int escapement, int orientation, int weight,
            uint italic, uint underline, uint strikeOut, uint charSet, uint outPrecision, uint clipPrecision,
            uint quality, uint pitchAndFamily, string face);

        [DllImport("gdi32.dll")]
        static extern IntPtr SelectObject(IntPtr hDC, IntPtr obj);

        [DllImport("gdi32.dll")]
        static extern bool DeleteObject(IntPtr obj);

        [DllImport("libGL.so.1")]
        static extern IntPtr glXGetCurrentDisplay();

        [DllImport("libGL.so.1")]
        static extern void glXUseXFont(IntPtr font, int first, int count, int listBase);

        [DllImport("libX11")]
        static extern IntPtr XLoadFont(IntPtr display, string name);
    }
}
