/*
 * Prints a palette as a grid of rounded colour swatches through a native print session loaded from
 * XRPrintLib.dll. The constructor opens the session and reuses its handle for settings and format,
 * and ShowPrintDialog or ShowPageSetupDialog can adjust them before Print. Print picks the colour
 * profile and caps the requested page range to the pages the palette needs. It then runs
 * DisplayToPrintingContext between BeginDocument and EndDocument. That method walks the colours
 * row by row, pairing BeginPage and EndPage calls that share the page counter and range fields,
 * and gives each page a header and footer.
 */
using System;
using System.Runtime.InteropServices;
using StructureMap;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorUtility;
using WelroLio.Core.Utility;
using System.Diagnostics;

namespace WelroLio.Core.Printing
{
	public class XRPrintSession
	{
		// Draw swatch attributes (in points)
		private const double PrintHeaderHeight = 36;
		/// <summary>
		/// Bottom band kept free of swatches: the row loop starts a new page before a row would
		/// cross into it, and the page number and date are drawn in this band.
		/// </summary>
		private const double PrintFooterHeight = 20;
		/// <summary>
		/// Distance from the page top used to place the palette name's baseline in
		/// DisplayHeaderAndFooterToContext.
		/// </summary>
		private const double HeadingHeight = 26;

		/// <summary>
		/// When _firstPage equals this value, BeginPage and EndPage skip no leading pages.
		/// </summary>
		private const int AllPages = 0xFFFF;
		/// <summary>
		/// One-based count of pages begun in the current document; BeginDocument resets it and
		/// BeginPage advances it, even for pages that are skipped.
		/// </summary>
		private int _currentPageNum;
		/// <summary>
		/// The constructor assigns the same session handle to all three handle fields, so every
		/// native call receives that one handle in each slot.
		/// </summary>
		private readonly IntPtr _formatRef;
		private readonly IntPtr _sessionRef;
		private readonly IntPtr _settingsRef;
		/// <summary>
		/// Page range from the print settings, set by Print; _lastPage is already capped to the
		/// number of pages the palette needs.
		/// </summary>
		private int _firstPage;
		private int _lastPage;
		private readonly Palette _palette;
		private readonly IProfileUtility _profileUtility;
		private readonly String _defaultCmykProfilePath;
		private readonly String _defaultRgbProfilePath;
		private readonly IStringUtility _stringUtility;

		#region Unmanaged code

		[DllImport("XRPrintLib.dll")]
		private static extern int PMCreateSession(ref IntPtr session);

		[DllImport("XRPrintLib.dll")]
		private static extern int XRSetMainWindowHandle(IntPtr session, IntPtr windowHandle);

		[DllImport("XRPrintLib.dll")]
		private static extern void PMRelease(IntPtr session);

		[DllImport("XRPrintLib.dll")]
		private static extern int PMGetAdjustedPageRect(IntPtr format, ref PMRect rect);

		[DllImport("XRPrintLib.dll")]
		private static extern int PMGetFirstPage(IntPtr settings, ref UInt64 c);

		[DllImport("XRPrintLib.dll")]
		private static extern int PMGetLastPage(IntPtr settings, ref UInt64 c);

		[DllImport("XRPrintLib.dll")]
		private static extern int PMSessionPrintDialog(
			IntPtr session, IntPtr settings, IntPtr format, ref bool accepted);

		[DllImport("XRPrintLib.dll")]
		private static extern int PMSessionPageSetupDialog(
			IntPtr session, IntPtr format, ref bool accepted);

		[DllImport("XRPrintLib.dll")]
		private static extern int PMSessionBeginCGDocument(
			IntPtr session, IntPtr settings, IntPtr format, string documentName);

		[DllImport("XRPrintLib.dll")]
		private static extern int PMSessionEndDocument(IntPtr session);

		[DllImport("XRPrintLib.dll")]
		private static extern int PMGetAdjustedPaperRect(IntPtr format, ref PMRect rect);

		[DllImport("XRPrintLib.dll")]
		private static extern int PMSessionBeginPage(IntPtr session, IntPtr format, int none);

		[DllImport("XRPrintLib.dll")]
		private static extern int PMSessionGetCGGraphicsContext(IntPtr session, ref IntPtr context);

		[DllImport("XRPrintLib.dll")] 
		private static extern bool FlipRequired(IntPtr session);

		[DllImport("XRPrintLib.dll")] 
		private static extern bool IsPostScript(IntPtr session);

		[DllImport("XRPrintLib.dll")]
		private static extern int PMSessionEndPage(IntPtr session);

		[DllImport("XRPrintLib.dll")]
		private static extern bool IsCmyk(IntPtr session);

		#endregion

		#region Structures

		/// <summary>
		/// Layout must match the native rectangle: four doubles in the order top, left, bottom,
		/// right. PMRectToGraphicsRect turns it into an origin and a size.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 8)]
		public struct PMRect
		{
			public double top;
			public double left;
			public double bottom;
			public double right;
		}

		/// <summary>
		/// Single-precision point and size structs that combine into XRGraphicsRect;
		/// XRGraphicsMakeRect narrows doubles to float to fill them.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct XRGraphicsPoint
		{
			public float x, y;
		}

		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct XRGraphicsSize
		{
			public float width, height;
		}

		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct XRGraphicsRect
		{
			public XRGraphicsPoint origin;
			public XRGraphicsSize dims;
		}

		#endregion 


		/// <summary>
		/// Constructor chosen by the container; it supplies default CMYK and RGB profile paths,
		/// which resolve relative to the current directory.
		/// </summary>
		[DefaultConstructor]
		public XRPrintSession(Palette palette, IProfileUtility profileUtility, IStringUtility stringUtility) : 
			this(palette, @"Resources\Profiles\AlraLio Generic CMYK Profile.icm", @"Resources\Profiles\AlraLio Generic RGB Profile.icm",
			profileUtility, stringUtility)
		{
		}

        public XRPrintSession(Palette palette, String defaultCmykProfilePath, String defaultRgbProfilePath,
			IProfileUtility profileUtility, IStringUtility stringUtility)
		{
			var err = PMCreateSession(ref _sessionRef);

			if (err != 0)
			{
				ThrowDetailedException("Could not create print session");
			}

			// Passes the process's main window handle to the session; the returned status is not
			// checked.
			XRSetMainWindowHandle(_sessionRef, Process.GetCurrentProcess().MainWindowHandle);

			_settingsRef = _sessionRef;
			_formatRef = _sessionRef;
			_defaultCmykProfilePath = defaultCmykProfilePath;
			_defaultRgbProfilePath = defaultRgbProfilePath;
			_stringUtility = stringUtility;

			_palette = palette;
			_profileUtility = profileUtility;
		}

		/// <summary>
		/// The path of the profile to use when converting to the device colour space.
		/// </summary>
		public String PrinterProfilePath { get; set; }

		/// <summary>
		/// Inserts the detail text into the localized generic printing error format and throws, so
		/// calls to it never return.
		/// </summary>
		private static void ThrowDetailedException(String detailedError)
		{
			String message = String.Format(WelroLio.Properties.Resources.XRPrint_Generic_Printing_Error,
			                               detailedError);

			throw new ApplicationException(message);
		}

		/// <summary>
		/// Releases the native session when the object is finalized.
		/// </summary>
		~XRPrintSession()
		{
			PMRelease(_sessionRef);
		}

		private PMRect GetAdjustedPageRect()
		{
			var result = new PMRect();
			var err = PMGetAdjustedPageRect(_formatRef, ref result);

			if (err != 0)
			{
				ThrowDetailedException("Could not get page attributes");
			}

			return result;
		}

		private UInt64 GetFirstPage()
		{
			UInt64 i = 0;
			int err = PMGetFirstPage(_settingsRef, ref i);

			if (err != 0)
			{
				ThrowDetailedException("Could not determine first page");
			}

			return i;
		}

		private UInt64 GetLastPage()
		{
			UInt64 i = 0;
			var err = PMGetLastPage(_settingsRef, ref i);

			if (err != 0)
			{
				ThrowDetailedException("Could not determine last page");
			}

			return i;
		}

		/// <summary>
		/// Displays the print dialog.
		/// </summary>
		/// <returns><c>true</c> if the print dialog was displayed and accepted, otherwise <c>false</c>.</returns>
		public bool ShowPrintDialog()
		{
			var accepted = false;
			int err = PMSessionPrintDialog(_sessionRef, _settingsRef, _formatRef, ref accepted);

			if (err != 0)
			{
				ThrowDetailedException("Could not display print dialog");
			}

			return accepted;
		}

		/// <summary>
		/// Displays the page setup dialog.
		/// </summary>
		/// <returns><c>true</c> if the page setup dialog was displayed and accepted, otherwise <c>false</c>.</returns>
		public bool ShowPageSetupDialog()
		{
			var accepted = false;
			var err = PMSessionPageSetupDialog(_sessionRef, _formatRef, ref accepted);

			if (err != 0)
			{
				ThrowDetailedException("Could not display page setup dialog");
			}

			return accepted;
		}

		/// <summary>
		/// Uses the palette name as the document name and resets the page counter so BeginPage
		/// numbers pages from one; it either returns true or throws.
		/// </summary>
		private bool BeginDocument()
		{
			int err = PMSessionBeginCGDocument(_sessionRef, _settingsRef, _formatRef, _palette.Name);
			
			if (err != 0)
			{
				throw new ApplicationException(WelroLio.Properties.Resources.XRPrint_Could_not_begin_printing);
			}

			_currentPageNum = 0;
			return true;
		}

		private void EndDocument()
		{
			int err = PMSessionEndDocument(_sessionRef);
			
			if (err != 0)
			{
				ThrowDetailedException("Could not end printing");
			}
		}

		/// <summary>
		/// Swatches are square, each as wide as the page width divided by the column count. Rows are
		/// counted on the height between the header and the footer, where the drawing loop puts them.
		/// For example, width 540, 6 columns and height 700 give 90-point swatches, 7 rows and 42
		/// per page, so 100 colors need 3 pages.
		/// </summary>
		public static int GetNumberOfPagesForSize(double[] s, double cols, double swatches)
		{
			var swatchSize = new double[2];

			swatchSize[0] = s[0] / cols;
			swatchSize[1] = swatchSize[0];

			var rowsPerPage = Math.Floor((s[1] - PrintHeaderHeight - PrintFooterHeight)/swatchSize[1]);

			var swatchesPerPage = rowsPerPage * cols;

			int result = (int) Math.Ceiling(swatches / swatchesPerPage);

			return result;
		}

		private static XRGraphicsRect XRGraphicsMakeRect(Double x, Double y, Double w, Double h)
		{
			var result = new XRGraphicsRect();
			result.origin.x = (float) x;
			result.origin.y = (float) y;
			result.dims.width = (float) w;
			result.dims.height = (float) h;
			return result;
		}

		/// <summary>
		/// Converts edge coordinates to origin plus size; for example, left 18, top 18, right 594,
		/// bottom 774 gives a 576 by 756 rect at (18, 18).
		/// </summary>
		private static XRGraphicsRect PMRectToGraphicsRect(PMRect rect)
		{
			return XRGraphicsMakeRect(rect.left, rect.top, rect.right - rect.left, rect.bottom - rect.top);
		}

		private void DisplayHeaderAndFooterToContext(XRGraphicsContext context, XRGraphicsRect rect, int pageNum, double[] cvals)
		{
			// A null context means the page lies before the requested range, so nothing is drawn.
			if (context == null)
			{
				return;
			}

			// cvals is opaque black in the session's colour space, as prepared by
			// DisplayToPrintingContext.
			context.SetFillColorWithColor(cvals);

			// Heading - Single palette name
			context.TextSize = 12;
			context.Bold = true;
			String headerText = _palette.Name;
			var headerWidth = context.stringWidth(headerText);
			// Centres the name across the page width.
			var x = (rect.dims.width - headerWidth)/2;
			var y = HeadingHeight - context.TextHeight() + context.TextAscent();

			// A name that the string utility reports as containing high Unicode characters is left
			// out of the header; the footer is still drawn.
			if (!_stringUtility.ContainsHighUnicodeChars(headerText))
			{
                context.DrawString(headerText, x, y);
			}

			// Right footer - Page number
			context.TextSize = 9;
			context.Bold = false;
			var text = String.Format("{0:G}", pageNum);
			var width = context.stringWidth(text);
			// Right-aligns the page number; the date that follows shares this y, one text height
			// above the bottom edge.
			x = rect.dims.width - width;
			y = rect.dims.height - context.TextHeight();
			context.DrawString(text, x, y);

			// Left footer - Date
			var dateString = String.Format("{0:g}", System.DateTime.Now);
			// The date and time use the current culture's short general format, left-aligned at x
			// 0.
			x = 0;
			context.DrawString(dateString, x, y);
		}

		private PMRect GetAdjustedPaperRect()
		{
			var result = new PMRect();
			var err = PMGetAdjustedPaperRect(_formatRef, ref result);
			
			if (err != 0)
			{
				ThrowDetailedException("Could not get paper size");
			}

			return result;
		}

		/// <summary>
		/// Advances the page counter first, so skipped pages still count. Pages below _firstPage
		/// return null and open no native page. Other pages open a native page, wrap its graphics
		/// context at the adjusted page size, and set up the flip transform.
		/// </summary>
		private XRGraphicsContext BeginPage()
		{
			_currentPageNum++;

			if (_firstPage != AllPages && _currentPageNum < _firstPage)
			{
				return null;
			}

			var err = PMSessionBeginPage(_sessionRef, _formatRef, 0);

			if (err != 0)
			{
				ThrowDetailedException("Could not begin page");
			}

			IntPtr tempContext = new IntPtr(0);
			err = PMSessionGetCGGraphicsContext(_sessionRef, ref tempContext);
			if (err != 0)
			{
				ThrowDetailedException("Could not begin page");
			}

			var rect = GetAdjustedPageRect();
			var context = new XRGraphicsContext(tempContext, PMRectToGraphicsRect(rect).dims);
			var adjustedPageRect = GetAdjustedPageRect();
			var adjustedPaperRect = GetAdjustedPaperRect();
			
			bool isFlipped = FlipRequired(_sessionRef);
			bool isPostscript = IsPostScript(_sessionRef);
			// The system is supposedly inverted, so to come out "right" when drawing
			// on the print canvas, one must do this:
			if (isFlipped)
			{
				// Moves the origin to the paper's bottom and mirrors the y axis, then shifts by
				// the gap between the paper and page rects so that drawing starts at the printable
				// area's top-left.
				context.Translate(0, adjustedPaperRect.bottom - adjustedPaperRect.top);
				context.Scale(1, -1);
				// PostScript output shifts by the average of the top and bottom gaps: gaps of 18
				// at the top and 36 at the bottom give 27 points here, against 18 otherwise.
				if (isPostscript)
				{
					context.Translate(Math.Abs(adjustedPaperRect.left - adjustedPageRect.left), (Math.Abs(adjustedPaperRect.bottom - adjustedPageRect.bottom) + Math.Abs(adjustedPaperRect.top - adjustedPageRect.top)) / 2);
				}
				else
				{
					context.Translate(Math.Abs(adjustedPaperRect.left - adjustedPageRect.left), Math.Abs(adjustedPaperRect.top - adjustedPageRect.top));
				}
				context.IsFlipped = true;
			}
			return context;
		}

		/// <summary>
		/// Repeats BeginPage's skip test so no native end is sent for a page that was never begun;
		/// it returns true either way.
		/// </summary>
		private bool EndPage()
		{
			if (_firstPage != AllPages && _currentPageNum < _firstPage)
			{
				return true;
			}

			var err = PMSessionEndPage(_sessionRef);

			if (err != 0)
			{
				ThrowDetailedException("Could not end page");
			}

			return true;
		}

		public bool IsCmyk()
		{
			return IsCmyk(_sessionRef);
		}

		/// <summary>
		/// Lays swatches out left to right, top to bottom, in palette order. colorIndex advances
		/// even when context is null, so colours on skipped pages keep their positions on later
		/// pages.
		/// </summary>
		private void DisplayToPrintingContext()
		{
			// Draw swatches onto current graphics context.
			var gr = PMRectToGraphicsRect(GetAdjustedPageRect());
			double cols = _palette.Columns;
			double swatches = _palette.Colors.Count;
			var rows = Math.Ceiling(swatches / cols);
			var swatchSize = new double[2];

			// Fill for header text: opaque black, given as RGB plus alpha or, for CMYK sessions,
			// full K plus alpha.
			var cvals = new double[4];
			bool isCmyk = IsCmyk(_sessionRef);
			if(!isCmyk) {
				cvals[3] = 1.0;
			} else {
				cvals = new double[5];
				cvals[3] = 1.0;
				cvals[4] = 1.0;
			}

			// Calculate swatch height and width.
			swatchSize[0] = (gr.dims.width/cols);
			swatchSize[1] = swatchSize[0];
            // To look much closer to the old output, we limit the margins to some value. Also looks nicer.
			var printHorzSpace = Math.Min(Math.Max(swatchSize[0] * .05, 2.0), 6.0);
			var swatchCornerRadius = swatchSize[0] * .1;

			// Loop to draw.
			var colorIndex = 0;
			var swatchWidth = swatchSize[0];
			var swatchHeight = swatchSize[1];
			// Columns start at printHorzSpace and each swatch is inset by it again, so the first
			// swatch sits twice the inset from the left edge.
			var x = printHorzSpace;
			var y = PrintHeaderHeight;
			var lastColumnIndex = (int) (cols - 1);
			var lastRowIndex = (int) (rows - 1);
			// The first page is always begun; when _firstPage is above 1 it returns null and
			// drawing is suppressed until the range starts.
			XRGraphicsContext context = BeginPage();
			DisplayHeaderAndFooterToContext(context, gr, _currentPageNum, cvals);
			
			for (var i = 0; i <= lastRowIndex; i++)
			{
				for (var j = 0; j <= lastColumnIndex; j++)
				{
					if (context != null)
					{
						var aColor = _palette.Colors[colorIndex];

						var rColor = aColor.AutoColorValues.D50Lab;
						// Converts the D50 Lab value into the printer profile's space; the results
						// are scaled from 0 to 255 for RGB and from 0 to 100 for CMYK.
						var color = _profileUtility.TransformLabToProfileColorSpace(rColor.L, rColor.A, rColor.B,
						                                                                  PrinterProfilePath);
						var color2 = new double[] {
											color[0] / 255.0,
											color[1] / 255.0,
											color[2] / 255.0,
											1.0
										};
						// For example, RGB 255, 128, 0 becomes 1.0, about 0.502 and 0.0, while
						// CMYK 20, 0, 100, 10 becomes 0.2, 0, 1.0 and 0.1; alpha 1.0 is appended
						// in both cases.
						if(isCmyk) {
							color2 = new double[]{
								color[0] / 100.0,
								color[1] / 100.0,
								color[2] / 100.0,
								color[3] / 100.0,
								1.0
							};
						}

						context.SetFillColorWithColor(color2);
						context.FillRoundRect(XRGraphicsMakeRect(
								x + printHorzSpace,
								y + printHorzSpace,
								swatchWidth - printHorzSpace * 2,
								swatchHeight - printHorzSpace * 2),
							swatchCornerRadius,
							swatchCornerRadius);
					}
					
					x += swatchWidth;
					colorIndex++;
					// Ends the last, partial row once every colour is placed; with 10 colours in 4
					// columns, the third row holds two.
					if(colorIndex >= swatches) {
						break;
					}
				}
				x = printHorzSpace;
				y += swatchHeight;
				// A new page starts when a next row remains and would run into the footer area.
				if (i < lastRowIndex && y + swatchHeight > gr.dims.height - PrintFooterHeight)
				{
					y = PrintHeaderHeight;
					if(EndPage() == false) {
						return;
					}
					// Stops after the last requested page, before a page past it is begun; the
					// document is still ended by Print.
					if(_currentPageNum >= _lastPage) {
						return;
					}
					context = BeginPage();
					DisplayHeaderAndFooterToContext(context, gr, _currentPageNum, cvals);
				}
			}
			// Closes the page still open after the last row.
			EndPage();
		}

		/// <summary>
		/// Prints the palette using the current print settings.
		/// </summary>
		/// <param name="profilePath">The profile path to use, <c>null</c> for default.</param>
		public void Print(String profilePath)
		{
			// A null or empty path selects the default profile that matches the session's colour
			// space.
			if (String.IsNullOrEmpty(profilePath))
			{
				PrinterProfilePath = IsCmyk(_sessionRef) ? _defaultCmykProfilePath : _defaultRgbProfilePath;
			}
			else
			{
				PrinterProfilePath = profilePath;
			}

			var sr = GetAdjustedPageRect();
			var s = new double[2];

			// We have the size of the paper, but what we are looking for
			// is the size of the printable area.
			s[0] = sr.right - sr.left;
			s[1] = sr.bottom - sr.top;
			// Uses the adjusted page rect, the same one DisplayToPrintingContext lays out against,
			// so this count matches the pages drawn.
			int pageCount = GetNumberOfPagesForSize(s, _palette.Columns, _palette.Colors.Count);
			UInt64 firstPage = GetFirstPage();
			UInt64 lastPage = GetLastPage();
			// Caps the last page at the computed count; for example, settings ending at page 9
			// with 3 pages needed give 3.
			lastPage = (UInt64) Math.Min(pageCount, (int) lastPage);
			
			_firstPage = (int)firstPage;
			_lastPage = (int)lastPage;

			if (!BeginDocument())
			{
				return;
			}
			
			// Write out output to graphics context.
			DisplayToPrintingContext(); 
		
			// Close up the show.
			EndDocument();
		}
	}
}
