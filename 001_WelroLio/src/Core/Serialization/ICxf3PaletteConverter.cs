/*
 * Extends the CxF palette converter with building a CxF v3 document object from a palette and
 * export settings.
 */
using com.colorexchangeformat.v3;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ImportExport;

namespace WelroLio.Core.Serialization
{
	public interface ICxf3PaletteConverter : ICxfPaletteConverter
	{
		CxF WritePaletteToCxfDoc(Palette palette, IPaletteExportSettings exportSettings);
	}
}
