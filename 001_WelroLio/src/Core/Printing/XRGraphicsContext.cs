/*
 * Wraps a native drawing session from XRPrintLib.dll for printing: it holds the session pointer, a
 * text style created at construction, the context size and a flip flag. Text properties read and
 * write that style, and each text call builds a one-run layout from the style, binds it to the
 * session where needed, measures or draws it, then disposes the layout. A nonzero native return
 * code is turned into an ApplicationException with a resource-formatted message. Calls that change
 * the transform or fill are wrapped in a save and restore of the graphics state.
 */
using System;
using System.Runtime.InteropServices;
using WelroLio.Properties;

namespace WelroLio.Core.Printing
{
  public class XRGraphicsContext
  {
    /// <summary>
    /// The session pointer given by the caller; every drawing and transform call goes through it.
    /// </summary>
    private readonly IntPtr _ref;
    /// <summary>
    /// Text style handle filled in by the native create call, then passed by ref to every layout
    /// creation.
    /// </summary>
    private IntPtr _styleRef;
    private XRPrintSession.XRGraphicsSize _contextSize;
    /// <summary>
    /// When set, DrawString flips the vertical axis against the context height before drawing.
    /// </summary>
    private bool _isFlipped;

    [DllImport("XRPrintLib.dll")]
    static extern int ATSUCreateStyle(ref IntPtr i);

    [DllImport("XRPrintLib.dll")]
    static extern int GetTextSize(IntPtr style, ref int outValue);

    [DllImport("XRPrintLib.dll")]
    static extern int SetTextSize(IntPtr style, int size);

    [DllImport("XRPrintLib.dll")]
    static extern int GetTextBoldFlag(IntPtr style, ref bool outValue);

    [DllImport("XRPrintLib.dll")]
    static extern int SetTextBoldFlag(IntPtr style, bool bold);

    [DllImport("XRPrintLib.dll")]
    static extern void CGContextSetColor(IntPtr session, double[] color);

    [DllImport("XRPrintLib.dll")]
    static extern int ATSUCreateTextLayoutWithTextPtr([MarshalAs(UnmanagedType.LPWStr)]String txt, int offset, int length, int totalLength, int numRuns, ref int runLength, ref IntPtr style, ref IntPtr layout);

    [DllImport("XRPrintLib.dll")]
    static extern void ATSUDisposeTextLayout(IntPtr i);

    [DllImport("XRPrintLib.dll")]
    static extern int ATSUGetUnjustifiedBounds(IntPtr layout, int lineStart, int lineLength, ref int oTextBefore, ref int oTextAfter, ref int oAscent, ref int oDescent);

    [DllImport("XRPrintLib.dll")]
    static extern int SetLayoutGraphicsContext(IntPtr layout, IntPtr context);

    [DllImport("XRPrintLib.dll")]
    static extern int ATSUGetLineControl(IntPtr layout, int offset, int tag, int size, ref int outVal, int NULL);


    [DllImport("XRPrintLib.dll")]
    static extern void CGContextSaveGState(IntPtr cntx);

    [DllImport("XRPrintLib.dll")]
    static extern void CGContextRestoreGState(IntPtr cntx);

    [DllImport("XRPrintLib.dll")]
    static extern void CGContextScaleCTM(IntPtr cntx, float x, float y);

    [DllImport("XRPrintLib.dll")]
    static extern void CGContextTranslateCTM(IntPtr cntx, float x, float y);

    [DllImport("XRPrintLib.dll")]
    static extern int ATSUDrawText(IntPtr layout, int offset, int length, int locx, int locy);

    [DllImport("XRPrintLib.dll")]
    static extern void fillRoundRect(IntPtr Ref, XRPrintSession.XRGraphicsRect rect, float ovalWidth, float ovalHeight);


    public XRGraphicsContext(IntPtr sessionRef, XRPrintSession.XRGraphicsSize contextSize)
    {
      _ref = sessionRef;
      _contextSize = contextSize;
      // A nonzero return means no style was created, and construction fails with an exception.
      int ret = ATSUCreateStyle(ref _styleRef);
      if (ret != 0)
        ThrowDetailedException("Could not create graphics context");
    }

    public bool IsFlipped
    {
      get { return _isFlipped; }
      set { _isFlipped = value; }
    }

    /// <summary>
    /// Getter and setter both go through the native style, so the value lives there rather than in
    /// a field.
    /// </summary>
    public int TextSize
    {
      get
      {
        // The value comes back through the ref argument; only the return code signals failure.
        int val = 0;
        int ret = GetTextSize(_styleRef, ref val);
        if (ret != 0)
          ThrowDetailedException("Could not get text size");
        return val;
      }
      set
      {
        int ret = SetTextSize(_styleRef, value);
        if (ret != 0)
          ThrowDetailedException("Could not set text size");
      }
    }

    public bool Bold
    {
      get
      {
        bool val = false;
        int ret = GetTextBoldFlag(_styleRef, ref val);
        if (ret != 0)
          ThrowDetailedException("Could not get boldness");
        return val;
      }
      set
      {
        int ret = SetTextBoldFlag(_styleRef, value);
        if (ret != 0)
          ThrowDetailedException("Could not set boldness");
      }
    }

    /// <summary>
    /// The color components are handed to the native call unchanged, and no return code is checked.
    /// </summary>
    public void SetFillColorWithColor(double[] c)
    {
      CGContextSetColor(_ref, c);
    }

    /// <summary>
    /// Wraps detail text in the generic printing-error resource, so callers see one exception type
    /// for every native failure.
    /// </summary>
    private static void ThrowDetailedException(string detailedError)
    {
      string message = String.Format(Resources.XRPrint_Generic_Printing_Error, detailedError);
      throw new ApplicationException(message);
    }

    private static void ThrowDetailedException(Int32 err, string action, string funcName)
    {
      // Names the failing native function and the action with its code, e.g. "Error 5 in
      // SetLayoutGraphicsContext, Get string width action".
      String msg = String.Format("Error {0} in {1}, {2}", err, funcName, action);
      ThrowDetailedException(msg);
    }

    public double stringWidth(string s)
    {
      string text = s;
      Int32 runLength = text.Length;
      IntPtr textLayout = new IntPtr(0);
      Int32 textBefore = 0;
      Int32 textAfter = 0;
      Int32 textAscent = 0;
      Int32 textDescent = 0;
      // One run covers the whole string, styled with the shared style.
      Int32 err = ATSUCreateTextLayoutWithTextPtr(text, 0, text.Length, text.Length, 1, ref runLength, ref _styleRef, ref textLayout);
      if (err != 0)
        ThrowDetailedException(err, "Get string width action", "ATSUCreateTextLayoutWithTextPtr");
      err = SetLayoutGraphicsContext(textLayout, _ref);
      if (err != 0)
        ThrowDetailedException(err, "Get string width action", "SetLayoutGraphicsContext");
      // Unjustified bounds give the offsets before and after the text; their difference is the
      // returned width.
      err = ATSUGetUnjustifiedBounds(textLayout, 0, s.Length, ref textBefore, ref textAfter, ref textAscent, ref textDescent);
      if (err != 0)
        ThrowDetailedException(err, "Get string width action", "ATSUGetUnjustifiedBounds");
      ATSUDisposeTextLayout(textLayout);

      Int32 textBeforeP = textBefore;
      Int32 textAfterP = textAfter;
      return textAfterP - textBeforeP;
    }

    public double TextAscent()
    {
      // Measures a layout of a single "W"; the line-ascent control is read from it.
      Int32 textLength = "W".Length;
      IntPtr textLayout = new IntPtr(0);
      Int32 altValue = 0;
      Int32 err = ATSUCreateTextLayoutWithTextPtr("W", 0, "W".Length, "W".Length, 1, ref textLength, ref _styleRef, ref textLayout);
      if (err != 0)
        ThrowDetailedException("Could not get text ascent");
      // Uses the same tag and size values that TextHeight names as line ascent; error -8801 is
      // tolerated like success instead of throwing.
      err = ATSUGetLineControl(textLayout, 0, 8, 4, ref altValue, 0);
      if ((err != 0) && (err != -8801))
        ThrowDetailedException("Could not get text ascent");
      ATSUDisposeTextLayout(textLayout);
      return altValue;
    }

    public double TextHeight()
    {
      Int32 textLength = "W".Length;
      IntPtr textLayout = new IntPtr(0);
      Int32 altValue = 0;
      Int32 err = ATSUCreateTextLayoutWithTextPtr("W", 0, "W".Length, "W".Length, 1, ref textLength, ref _styleRef, ref textLayout);
      if (err != 0)
        ThrowDetailedException("Could not get text height");
      const Int32 kATSULineAscentTag = 8;
      const Int32 kATSULineAscentSize = 4;
      err = ATSUGetLineControl(textLayout, 0, kATSULineAscentTag, kATSULineAscentSize, ref altValue, 0);
      if ((err != 0) && (err != -8801))
        ThrowDetailedException("Could not get text height");
      // Copied out before altValue is reused for the descent query.
      int ascent = altValue;
      const Int32 kATSULineDescentTag = 9;
      const Int32 kATSULineDescentSize = 4;
      err = ATSUGetLineControl(textLayout, 0, kATSULineDescentTag, kATSULineDescentSize, ref altValue, 0);
      if ((err != 0) && (err != -8801))
        ThrowDetailedException("Could not get text height");
      int descent = altValue;
      ATSUDisposeTextLayout(textLayout);
      // Height is ascent plus descent, e.g. 9 + 3 = 12.
      return ascent + descent;
    }

    private void SaveState()
    {
      CGContextSaveGState(_ref);
    }

    private void RestoreState()
    {
      CGContextRestoreGState(_ref);
    }

    public void Scale(double sx, double sy)
    {
      // Doubles are narrowed to floats for the native transform call.
      float x = (float)sx;
      float y = (float)sy;
      CGContextScaleCTM(_ref, x, y);
    }

    public void Translate(double tx, double ty)
    {
      float x = (float)tx;
      float y = (float)ty;
      CGContextTranslateCTM(_ref, x, y);
    }

    public void DrawString(string s, double x, double y)
    {
      string text = s;
      Int32 runLength = text.Length;
      IntPtr textLayout = new IntPtr(0);
      Int32 err = ATSUCreateTextLayoutWithTextPtr(text, 0, text.Length, text.Length, 1, ref runLength, ref _styleRef, ref textLayout);
      if (err != 0)
        ThrowDetailedException("Could not draw string");
      err = SetLayoutGraphicsContext(textLayout, _ref);
      if (err != 0)
        ThrowDetailedException("Could not draw string");

      // Coordinates truncate toward zero, so 10.7 draws at 10.
      int xp = (int)x;
      int yp = (int)y;

      // State is saved before the flip so RestoreState undoes the translate and scale for later
      // drawing.
      SaveState();
      if(_isFlipped)
      {
        Translate(0,_contextSize.height);
        Scale(1,-1);
        // With a context height of 792, y 100 becomes 692.
        yp = (int) (_contextSize.height - y);
      }

      err = ATSUDrawText(textLayout, 0, text.Length, xp, yp);
      if (err != 0)
        ThrowDetailedException("Could not draw string");
      RestoreState();
      // The layout is disposed only after drawing and the state restore.
      ATSUDisposeTextLayout(textLayout);
    }

    public void FillRoundRect(XRPrintSession.XRGraphicsRect rect, double ovalWidth, double ovalHeight)
    {
      float owidth = (float)ovalWidth;
      float oheight = (float)ovalHeight;
      // Bracketed by a state save and restore, as in DrawString.
      SaveState();
      fillRoundRect(_ref, rect, owidth, oheight);
      RestoreState();
    }

  }
}
