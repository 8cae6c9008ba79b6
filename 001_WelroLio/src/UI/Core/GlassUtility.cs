/*
 * Extends the window's DWM glass frame up from its bottom edge by the height of a given element.
 * When composition is on, it makes the composition background transparent and returns true. When
 * composition is off, it sets the background to the system window colour and returns false.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Converters;
using System.Runtime.InteropServices;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;

namespace WelroLio.UI.Core
{
  [InjectedSingleton]
  public class GlassUtility : IGlassUtility
  {
    private readonly IDisplayInfoModel _displayInfoModel;

    public GlassUtility(IDisplayInfoModel displayInfoModel)
    {
      _displayInfoModel = displayInfoModel;
    }

    /// <summary>
    /// Sequential layout keeps the four fields in the order DwmExtendFrameIntoClientArea reads
    /// them: left, right, top, bottom.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct MARGINS
    {
      public int cxLeftWidth;
      public int cxRightWidth;
      public int cyTopHeight;
      public int cyBottomHeight;
    }

    [DllImport("DwmApi.dll")]
    private static extern int DwmExtendFrameIntoClientArea(IntPtr hwnd, ref MARGINS pMarInset);

    [DllImport("DwmApi.dll")]
    private static extern void DwmIsCompositionEnabled(ref bool pfEnabled);

    public bool IsGlassEnabled
    {
      get
      {
        // Starts as true and becomes false only if DwmApi.dll cannot be loaded; otherwise the
        // native call overwrites it.
        var glassEnabled = true;
        try
        {
          DwmIsCompositionEnabled(ref glassEnabled);
        }
        catch (DllNotFoundException)
        {
          glassEnabled = false;
        }
        return glassEnabled;
      }
    }

    public bool ExtendWindowGlassTo(FrameworkElement uiElement)
    {
      var mainWindow = Window.GetWindow(uiElement);
      var hwnd = new WindowInteropHelper(mainWindow).Handle;
      // If no HwndSource is found for the window handle, nothing is changed and false is returned.
      var hwndSource = HwndSource.FromHwnd(hwnd);
      var isGlassEnabled = IsGlassEnabled;

      if(isGlassEnabled && hwndSource != null)
      {
        // The composition background must be transparent for the extended glass to show through
        // the client area.
        hwndSource.CompositionTarget.BackgroundColor = Colors.Transparent;
        // WPF units are 1/96 inch, so the element's height is scaled by DPI to get pixels; for
        // example, 40 units at 144 DPI give 60 pixels.
        var dpiY = _displayInfoModel.DpiY;

        // Calculate the height of the glass at the bottom
        var heightOfGlass = Convert.ToInt32(uiElement.ActualHeight * (dpiY/96));

        // Our desired rectangle
        var m = new MARGINS { cxLeftWidth = 0, cxRightWidth = 0, cyTopHeight = 0, cyBottomHeight = heightOfGlass };

        // Only the bottom margin is non-zero, so glass covers a strip of that height along the
        // window's bottom.
        DwmExtendFrameIntoClientArea(hwndSource.Handle, ref m);
        return true;
      }

      if(!isGlassEnabled && hwndSource != null)
        hwndSource.CompositionTarget.BackgroundColor = SystemColors.WindowColor;

      return false;
    }

  }
}
