// Stand-in for QuickPDFDLL0723.PDFLibrary, the managed wrapper of the commercial Quick PDF Library 7.23
// (native QuickPDFDLL0723.dll), which cannot be had. It offers only the members PdfUtility calls and hands
// drawing and saving on to PDFsharp 6.2.4. Rendering a page to an image is a renderer's work: here it
// gives a plain white image of the page's size. Co-ordinates are the library's: points, origin at the
// bottom left of the page; "top" is the upper edge of a box or image, and the baseline of the first line
// of text.
// The library's licence check stays in force: UnlockKey accepts no key and Unlocked() answers 0, so the
// documents cannot be opened or made; only a test may set the stand-in unlocked (UnlockForTests).
namespace QuickPDFDLL0723
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using PdfSharp.Drawing;
    using PdfSharp.Fonts;
    using PdfSharp.Pdf;
    using PdfSharp.Pdf.IO;

    public class PDFLibrary
    {
        private const int PngFormat = 5;
        private const int PointsPerInch = 72;

        private static bool _unlockedByTest;

        private readonly DLL _dll;
        private readonly int _instanceID;
        private readonly List<Document> _documents = new List<Document>();
        private readonly Dictionary<int, PdfDocument> _directAccessFiles = new Dictionary<int, PdfDocument>();
        private readonly Dictionary<int, XImage> _images = new Dictionary<int, XImage>();
        private int _lastID;
        private Document _selected;
        private XImage _selectedImage;

        private string _fontFamily = StandardFontResolver.Helvetica;
        private XFontStyleEx _fontStyle = XFontStyleEx.Regular;
        private double _textSize = 12;
        private double[] _textColor = { 0, 0, 0 };
        private double[] _fillColor = { 0, 0, 0 };
        private double[] _lineColor = { 0, 0, 0 };
        private double _lineWidth = 1;
        private int _transparency;

        private class Document
        {
            public int ID;
            public PdfDocument Pdf;
            public PdfPage Page;
            public XGraphics Graphics;

            public XGraphics GetGraphics()
            {
                return Graphics ?? (Graphics = XGraphics.FromPdfPage(Page, XGraphicsPdfPageOptions.Append));
            }

            public void EndDrawing()
            {
                if (Graphics == null) return;
                Graphics.Dispose();
                Graphics = null;
            }
        }

        public PDFLibrary(string dllFileName)
        {
            if (GlobalFontSettings.FontResolver == null)
                GlobalFontSettings.FontResolver = new StandardFontResolver();
            // No native library is loaded: the file name only goes to DLL, which keeps it, while
            // the library's wrapper loads the DLL of that name and makes its calls through it.
            _dll = new DLL(dllFileName);
            _instanceID = _dll.CreateLibrary(this);
            _dll.RegisterForShutdown(_instanceID);
        }

        /// <summary>Lets a test's own run past the licence check; the program never calls it.</summary>
        public static void UnlockForTests()
        {
            _unlockedByTest = true;
        }

        /// <summary>No licence key is accepted: answers 0 for every key.</summary>
        public int UnlockKey(string licenseKey)
        {
            return 0;
        }

        public int Unlocked()
        {
            return _unlockedByTest ? 1 : 0;
        }

        internal void ReleaseLibrary()
        {
            foreach (var document in _documents) document.EndDrawing();
            _documents.Clear();
            _directAccessFiles.Clear();
            _images.Clear();
            _selected = null;
        }

        #region Documents

        public int NewDocument()
        {
            if (Unlocked() != 1) return 0;
            var pdf = new PdfDocument();
            var document = new Document { ID = ++_lastID, Pdf = pdf, Page = pdf.AddPage() };
            document.Page.Width = XUnit.FromPoint(612);
            document.Page.Height = XUnit.FromPoint(792);
            _documents.Add(document);
            _selected = document;
            return document.ID;
        }

        public int LoadFromFile(string fileName)
        {
            if (Unlocked() != 1) return 0;
            try
            {
                // Read into memory first, so that the same file can be saved over afterwards.
                var pdf = PdfReader.Open(new MemoryStream(File.ReadAllBytes(fileName)), PdfDocumentOpenMode.Modify);
                var document = new Document { ID = ++_lastID, Pdf = pdf, Page = pdf.Pages[0] };
                _documents.Add(document);
                _selected = document;
                return 1;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public int SaveToFile(string fileName)
        {
            if (_selected == null) return 0;
            _selected.EndDrawing();
            // A save that fails, for example to a folder that does not exist, throws out of this
            // stub, unlike the library, which answers 0.
            _selected.Pdf.Save(fileName);
            return 1;
        }

        /// <summary>The ID of the open document at the 0-based position given.</summary>
        public int GetDocumentID(int location)
        {
            return location >= 0 && location < _documents.Count ? _documents[location].ID : 0;
        }

        public int RemoveDocument(int documentID)
        {
            var document = _documents.Find(d => d.ID == documentID);
            if (document == null) return 0;
            document.EndDrawing();
            _documents.Remove(document);
            if (_selected == document)
                _selected = _documents.Count > 0 ? _documents[_documents.Count - 1] : null;
            return 1;
        }

        public int SetPageDimensions(double width, double height)
        {
            if (_selected == null) return 0;
            _selected.EndDrawing();
            _selected.Page.Width = XUnit.FromPoint(width);
            _selected.Page.Height = XUnit.FromPoint(height);
            return 1;
        }

        /// <summary>Opens the document at the page given, magnified by the zoom percentage.</summary>
        public int SetOpenActionDestination(int openPage, double zoom)
        {
            if (_selected == null || openPage < 1 || openPage > _selected.Pdf.PageCount) return 0;
            var pdf = _selected.Pdf;
            pdf.Internals.Catalog.Elements["/OpenAction"] = new PdfArray(pdf, pdf.Pages[openPage - 1].Reference,
                new PdfName("/XYZ"), PdfNull.Value, PdfNull.Value, new PdfReal(zoom / 100.0));
            return 1;
        }

        public double PageWidth()
        {
            return _selected == null ? 0 : _selected.Page.Width.Point;
        }

        public double PageHeight()
        {
            return _selected == null ? 0 : _selected.Page.Height.Point;
        }

        public byte[] RenderPageToString(double dpi, int page, int options)
        {
            if (_selected == null || page < 1 || page > _selected.Pdf.PageCount) return new byte[0];
            return RenderBlankPage(_selected.Pdf.Pages[page - 1], dpi, options);
        }

        #endregion

        #region Direct access

        public int DAOpenFile(string fileName, string password)
        {
            if (Unlocked() != 1) return 0;
            try
            {
                var pdf = PdfReader.Open(new MemoryStream(File.ReadAllBytes(fileName)), password, PdfDocumentOpenMode.Import);
                _directAccessFiles[++_lastID] = pdf;
                return _lastID;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>A page reference is the page's 1-based number; 0 when the file has no such page.</summary>
        public int DAFindPage(int fileHandle, int page)
        {
            PdfDocument pdf;
            return _directAccessFiles.TryGetValue(fileHandle, out pdf) && page >= 1 && page <= pdf.PageCount ? page : 0;
        }

        public byte[] DARenderPageToString(int fileHandle, int pageRef, int options, double dpi)
        {
            PdfDocument pdf;
            if (!_directAccessFiles.TryGetValue(fileHandle, out pdf) || pageRef < 1 || pageRef > pdf.PageCount)
                return new byte[0];
            return RenderBlankPage(pdf.Pages[pageRef - 1], dpi, options);
        }

        public int DACloseFile(int fileHandle)
        {
            return _directAccessFiles.Remove(fileHandle) ? 1 : 0;
        }

        /// <summary>A white image as large as the page at the resolution given; PNG is the only format.</summary>
        private static byte[] RenderBlankPage(PdfPage page, double dpi, int options)
        {
            if (options != PngFormat) return new byte[0];
            var width = Math.Max(1, (int)Math.Round(page.Width.Point * dpi / PointsPerInch));
            var height = Math.Max(1, (int)Math.Round(page.Height.Point * dpi / PointsPerInch));
            using (var bitmap = new Bitmap(width, height))
            using (var stream = new MemoryStream())
            {
                bitmap.SetResolution((float)dpi, (float)dpi);
                using (var graphics = Graphics.FromImage(bitmap))
                    graphics.Clear(System.Drawing.Color.White);
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        #endregion

        #region Text

        /// <summary>The 14 standard fonts by their library numbers; only the Helvetica family (4 to 7) is drawn here.</summary>
        public int AddStandardFont(int standardFontID)
        {
            if (standardFontID < 4 || standardFontID > 7) return 0;
            _fontFamily = StandardFontResolver.Helvetica;
            var bold = standardFontID == 5 || standardFontID == 6;
            var oblique = standardFontID == 6 || standardFontID == 7;
            _fontStyle = bold ? (oblique ? XFontStyleEx.BoldItalic : XFontStyleEx.Bold)
                : (oblique ? XFontStyleEx.Italic : XFontStyleEx.Regular);
            // The library answers the new font's ID here; this stub answers 1 and keeps no list of
            // fonts, so the call only sets the family and style for the text drawn after it.
            return 1;
        }

        public int SetTextSize(double textSize)
        {
            if (textSize <= 0) return 0;
            _textSize = textSize;
            return 1;
        }

        public int SetTextColor(double red, double green, double blue)
        {
            _textColor = new[] { red, green, blue };
            return 1;
        }

        /// <summary>0 is opaque, 100 fully transparent; it holds for everything drawn after it.</summary>
        public int SetTransparency(int transparency)
        {
            if (transparency < 0 || transparency > 100) return 0;
            _transparency = transparency;
            return 1;
        }

        private XFont CurrentFont()
        {
            return new XFont(_fontFamily, _textSize, _fontStyle);
        }

        public int GetWrappedTextLineCount(double width, string text)
        {
            return WrapText(width, text).Count;
        }

        public double GetWrappedTextHeight(double width, string text)
        {
            return WrapText(width, text).Count * CurrentFont().GetHeight();
        }

        public int DrawWrappedText(double left, double top, double width, string text)
        {
            if (_selected == null) return 0;
            var graphics = _selected.GetGraphics();
            var font = CurrentFont();
            var brush = new XSolidBrush(ToXColor(_textColor));
            var y = PageHeight() - top;
            foreach (var line in WrapText(width, text))
            {
                graphics.DrawString(line, font, brush, left, y, XStringFormats.BaseLineLeft);
                y += font.GetHeight();
            }
            return 1;
        }

        /// <summary>Breaks the text at spaces and line breaks into lines no wider than the width given.</summary>
        private List<string> WrapText(double width, string text)
        {
            var font = CurrentFont();
            var measure = XGraphics.CreateMeasureContext(new XSize(PageWidthOrLetter(), 792), XGraphicsUnit.Point, XPageDirection.Downwards);
            var lines = new List<string>();
            foreach (var paragraph in (text ?? string.Empty).Replace("\r\n", "\n").Split('\n'))
            {
                var line = string.Empty;
                foreach (var word in paragraph.Split(' '))
                {
                    var candidate = line.Length == 0 ? word : line + " " + word;
                    if (line.Length > 0 && measure.MeasureString(candidate, font).Width > width)
                    {
                        lines.Add(line);
                        line = word;
                    }
                    else
                    {
                        line = candidate;
                    }
                }
                lines.Add(line);
            }
            return lines;
        }

        private double PageWidthOrLetter()
        {
            return _selected == null ? 612 : PageWidth();
        }

        #endregion

        #region Images

        /// <summary>Adds a PNG, JPEG or BMP image given as bytes; answers its ID, or 0 when the data is no such image.</summary>
        public int AddImageFromString(byte[] source, int options)
        {
            try
            {
                var image = XImage.FromStream(new MemoryStream(source));
                _images[++_lastID] = image;
                _selectedImage = image;
                return _lastID;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public int SelectImage(int imageID)
        {
            XImage image;
            if (!_images.TryGetValue(imageID, out image)) return 0;
            _selectedImage = image;
            return 1;
        }

        public int ImageWidth()
        {
            return _selectedImage == null ? 0 : _selectedImage.PixelWidth;
        }

        public int ImageHeight()
        {
            return _selectedImage == null ? 0 : _selectedImage.PixelHeight;
        }

        public int DrawImage(double left, double top, double width, double height)
        {
            if (_selected == null || _selectedImage == null) return 0;
            _selected.GetGraphics().DrawImage(_selectedImage, left, PageHeight() - top, width, height);
            return 1;
        }

        #endregion

        #region Boxes

        public int SetFillColor(double red, double green, double blue)
        {
            _fillColor = new[] { red, green, blue };
            return 1;
        }

        public int SetLineColor(double red, double green, double blue)
        {
            _lineColor = new[] { red, green, blue };
            return 1;
        }

        public int SetLineWidth(double lineWidth)
        {
            if (lineWidth < 0) return 0;
            _lineWidth = lineWidth;
            return 1;
        }

        /// <summary>Options: 0 outline, 1 fill, 2 fill and outline.</summary>
        public int DrawBox(double left, double top, double width, double height, int drawOptions)
        {
            if (_selected == null || drawOptions < 0 || drawOptions > 2) return 0;
            var pen = drawOptions == 1 ? null : new XPen(ToXColor(_lineColor), _lineWidth);
            var brush = drawOptions == 0 ? null : new XSolidBrush(ToXColor(_fillColor));
            _selected.GetGraphics().DrawRectangle(pen, brush, left, PageHeight() - top, width, height);
            return 1;
        }

        #endregion

        private XColor ToXColor(double[] rgb)
        {
            var alpha = (int)Math.Round(255 * (100 - _transparency) / 100.0);
            return XColor.FromArgb(alpha, ToByte(rgb[0]), ToByte(rgb[1]), ToByte(rgb[2]));
        }

        private static int ToByte(double component)
        {
            return (int)Math.Round(Math.Max(0, Math.Min(1, component)) * 255);
        }
    }
}
