using System;
using System.Runtime.InteropServices;

namespace WelroLio.UI.Core
{
    /// <summary>
    /// Provides access to <see href="http://www.pinvoke.net/default.aspx/gdi32.DeleteObject">Native method <b>DeleteObject</b></see>
    /// in the <see href="http://msdn.microsoft.com/en-us/library/dd145207(VS.85).aspx">Microsoft Windows GDI</see> shared library.
    /// See <see cref="DeleteObject"/> method.
    /// </summary>
    public static class GDI32
    {
        /// <summary>The DeleteObject function deletes a logical pen, brush, font, bitmap, region, or palette, freeing all system resources associated with the object. After the object is deleted, the specified handle is no longer valid. </summary>
        /// <param name="hObject">A handle to a logical pen, brush, font, bitmap, region, or palette. </param>
        /// <returns> Indicates success (nonzero) or failure (zero).</returns>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);
    }
}
