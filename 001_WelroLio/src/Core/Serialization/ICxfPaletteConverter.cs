/*
 * Declares CxF v3 palette conversion: reading palettes for a palette type from a file path or from
 * string content, and writing one palette to a file or a string, every write overload returning a
 * string. LastImportWarning exposes a warning text from importing.
 */
using com.colorexchangeformat.v3;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ImportExport;
using System.Collections.Generic;

namespace WelroLio.Core.Serialization
{
	public interface ICxfPaletteConverter
	{
		IList<Palette> ReadFromFile(string filePath, PaletteTypes paletteType);
		IList<Palette> ReadFromString(string fileContent, PaletteTypes paletteType);
		string LastImportWarning { get; }

		string WritePaletteToFile(Palette palette, string filePath);
		string WritePaletteToFile(Palette palette, string filePath, IPaletteExportSettings exportSettings);
		string WritePaletteToString(Palette palette, IPaletteExportSettings convertSettings);
	}
}
