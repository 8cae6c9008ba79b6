/*
 * Declares three CSV palette imports: spectral data under an import specification and palette
 * type, sRGB or HTML values under their own specification, and CMYK with Lab columns from a path.
 */
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Serialization
{
	public interface ICsvPaletteConverter
	{
		Palette ReadFromSpectralDataFile(CsvImportSpecification importSpec, PaletteTypes paletteType);
		Palette ReadFromSrgbHtmlDataFile(SrgbHtmlImportSpecification importSpec);
		Palette ReadFromCmykLabFile(string filePath, bool useZenviraColumnDefaults);
	}
}
