/*
 * Joins both CxF palette converter contracts and adds building a CxF v2 document object for a
 * bridge palette.
 */
using com.colorexchangeformat.v2;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ImportExport;

namespace WelroLio.Core.Serialization
{
	public interface ICxf2BridgePaletteConverter : ICxf2PaletteConverter, ICxfPaletteConverter
	{
		CxF WriteBridgePaletteToDocObject(Palette bridgePalette, IPaletteExportSettings convertSettings);
	}
}
