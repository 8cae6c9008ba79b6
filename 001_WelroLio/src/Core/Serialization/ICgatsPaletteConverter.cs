/*
 * Declares CGATS palette import, which can yield several palettes from one file for a palette
 * type, and export of one palette under export settings.
 */
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ImportExport;

namespace WelroLio.Core.Serialization
{
	public interface ICgatsPaletteConverter
	{
		IList<Palette> ReadFromFile(string fileName, PaletteTypes paletteType);
		void WritePaletteToFile(Palette palette, string fileName, IPaletteExportSettings exportSettings);
	}
}
