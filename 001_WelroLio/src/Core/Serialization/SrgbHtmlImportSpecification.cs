/*
 * Settings for importing sRGB and HTML color data: a spectral CXF palette path, an sRGB CSV path
 * and the CSV header names, with the name column defaulting to "Name".
 */
namespace WelroLio.Core.Serialization
{
    public class SrgbHtmlImportSpecification
    {
        public SrgbHtmlImportSpecification()
        {
            NameHeaderColumnName = "Name";
        }

        public string SpectralPaletteCxfPath { get; set; }
        public string SrgbPaletteCsvPath { get; set; }
        public string NameHeaderColumnName { get; set; }
        public string SrgbHeaderColumnName { get; set; }
        public bool HtmlColumnFollowsSrgb { get; set; }
        public string HtmlHeaderColumnName { get; set; }
    }
}
