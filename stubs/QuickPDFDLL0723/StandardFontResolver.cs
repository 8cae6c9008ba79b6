// Part of the stand-in for the Quick PDF Library wrapper (see PDFLibrary.cs): tells PDFsharp which font
// files draw the library's standard Helvetica family, Arial under Windows, else Liberation Sans or
// DejaVu Sans where the system has them.
namespace QuickPDFDLL0723
{
    using System;
    using System.IO;
    using PdfSharp.Fonts;

    internal class StandardFontResolver : IFontResolver
    {
        public const string Helvetica = "Helvetica";

        // Regular, bold, oblique, bold oblique.
        private static readonly string[][] Candidates =
        {
            new[] { "arial.ttf", "arialbd.ttf", "ariali.ttf", "arialbi.ttf" },
            new[] { "LiberationSans-Regular.ttf", "LiberationSans-Bold.ttf", "LiberationSans-Italic.ttf", "LiberationSans-BoldItalic.ttf" },
            new[] { "DejaVuSans.ttf", "DejaVuSans-Bold.ttf", "DejaVuSans-Oblique.ttf", "DejaVuSans-BoldOblique.ttf" }
        };

        private static readonly string[] FontFolders =
        {
            Path.Combine(Environment.GetEnvironmentVariable("WINDIR") ?? string.Empty, "Fonts"),
            "/usr/share/fonts/truetype/liberation",
            "/usr/share/fonts/truetype/dejavu"
        };

        public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
        {
            var face = (bold ? 1 : 0) + (italic ? 2 : 0);
            foreach (var family in Candidates)
                foreach (var folder in FontFolders)
                    if (File.Exists(Path.Combine(folder, family[face])))
                        return new FontResolverInfo(Path.Combine(folder, family[face]));
            return null;
        }

        public byte[] GetFont(string faceName)
        {
            return File.ReadAllBytes(faceName);
        }
    }
}
