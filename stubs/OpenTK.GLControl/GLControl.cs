// Stand-in for OpenTK.GLControl, the WinForms OpenGL control of OpenTK 2.0, which NuGet does not serve.
// Only the members ColorPickerLib calls: a UserControl that creates its GL context through OpenTK 2.0
// on its own window when the handle is created (Windows, or X11 under Mono), MakeCurrent, SwapBuffers
// and AspectRatio.
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using OpenTK.Graphics;
using OpenTK.Platform;

namespace OpenTK
{
    public class GLControl : UserControl
    {
        IGraphicsContext _context;
        IWindowInfo _windowInfo;

        public GLControl()
        {
            // A native backend, since SDL2 cannot draw on a window made elsewhere.
            Toolkit.Init(new ToolkitOptions { Backend = PlatformBackend.PreferNative });
            SetStyle(ControlStyles.Opaque | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
            DoubleBuffered = false;
        }

        /// <summary>Width over height of the client area.</summary>
        public float AspectRatio
        {
            get { return ClientSize.Width / (float)ClientSize.Height; }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                if (Configuration.RunningOnWindows)
                    cp.ClassStyle |= 0x1 | 0x2 | 0x20; // CS_VREDRAW | CS_HREDRAW | CS_OWNDC
                return cp;
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            DestroyContext();
            if (!DesignMode)
            {
                _windowInfo = CreateWindowInfo();
                if (_windowInfo != null)
                {
                    _context = new GraphicsContext(GraphicsMode.Default, _windowInfo);
                    _context.MakeCurrent(_windowInfo);
                    ((IGraphicsContextInternal)_context).LoadAll();
                }
            }
            base.OnHandleCreated(e);
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            DestroyContext();
            base.OnHandleDestroyed(e);
        }

        protected override void OnResize(EventArgs e)
        {
            if (_context != null)
                _context.Update(_windowInfo);
            base.OnResize(e);
        }

        /// <summary>Makes this control's context current on the calling thread, creating the handle first.</summary>
        public void MakeCurrent()
        {
            if (IsDisposed)
                throw new ObjectDisposedException(GetType().Name);
            if (!IsHandleCreated)
                CreateControl();
            if (_context != null)
                _context.MakeCurrent(_windowInfo);
        }

        public void SwapBuffers()
        {
            if (_context != null)
                _context.SwapBuffers();
        }

        void DestroyContext()
        {
            if (_context != null)
                _context.Dispose();
            if (_windowInfo != null)
                _windowInfo.Dispose();
            _context = null;
            _windowInfo = null;
        }

        IWindowInfo CreateWindowInfo()
        {
            if (Configuration.RunningOnWindows)
                return Utilities.CreateWindowsWindowInfo(Handle);
            if (Configuration.RunningOnX11)
                return CreateX11WindowInfo();
            return null; // no other platform hosts Windows Forms windows with GL here
        }

        /// <summary>
        /// Mono's Windows Forms draws on X11: its display, screen and root window are read from XplatUIX11,
        /// and the context is made on the visual the control's window has.
        /// </summary>
        IWindowInfo CreateX11WindowInfo()
        {
            Type xplatui = Type.GetType("System.Windows.Forms.XplatUIX11, System.Windows.Forms");
            if (xplatui == null)
                return null;
            IntPtr display = (IntPtr)StaticField(xplatui, "DisplayHandle");
            IntPtr rootWindow = (IntPtr)StaticField(xplatui, "RootWindow");
            int screen = (int)StaticField(xplatui, "ScreenNo");

            XWindowAttributes attributes;
            XGetWindowAttributes(display, Handle, out attributes);
            XVisualInfo template = new XVisualInfo { VisualID = XVisualIDFromVisual(attributes.visual) };
            int count;
            IntPtr visualInfo = XGetVisualInfo(display, (IntPtr)1 /* VisualIDMask */, ref template, out count);
            if (visualInfo == IntPtr.Zero)
                return null;
            return Utilities.CreateX11WindowInfo(display, screen, Handle, rootWindow, visualInfo);
        }

        static object StaticField(Type type, string name)
        {
            return type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(null);
        }

        [StructLayout(LayoutKind.Sequential)]
        struct XVisualInfo
        {
            public IntPtr Visual;
            public IntPtr VisualID;
            public int Screen;
            public int Depth;
            public int Class;
            public long RedMask;
            public long GreenMask;
            public long BlueMask;
            public int ColormapSize;
            public int BitsPerRgb;
        }

        [StructLayout(LayoutKind.Sequential)]
        struct XWindowAttributes
        {
            public int x, y, width, height, border_width, depth;
            public IntPtr visual, root;
            public int c_class, bit_gravity, win_gravity, backing_store;
            public IntPtr backing_planes, backing_pixel;
            public bool save_under;
            public IntPtr colormap;
            public bool map_installed;
            public int map_state;
            public IntPtr all_event_masks, your_event_mask, do_not_propagate_mask;
            public bool override_redirect;
            public IntPtr screen;
        }

        [DllImport("libX11")]
        static extern int XGetWindowAttributes(IntPtr display, IntPtr window, out XWindowAttributes attributes);

        [DllImport("libX11")]
        static extern IntPtr XVisualIDFromVisual(IntPtr visual);

        [DllImport("libX11")]
        static extern IntPtr XGetVisualInfo(IntPtr display, IntPtr mask, ref XVisualInfo template, out int count);
    }
}
