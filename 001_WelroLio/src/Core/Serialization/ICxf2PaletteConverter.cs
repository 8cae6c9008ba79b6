/*
 * Extends the CxF palette converter with writing a palette to a CxF v2 document object, and with
 * rewriting a file with bridge palette names, in place or to a separate output path.
 */
using com.colorexchangeformat.v2;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ImportExport;

namespace WelroLio.Core.Serialization
{
	public interface ICxf2PaletteConverter : ICxfPaletteConverter
	{
		CxF WritePaletteToCxfDoc(Palette palette, IPaletteExportSettings exportSettings);
		string UpdateFileWithBridgePaletteNames(string filePath, string[] bridgePaletteNames);
		string UpdateFileWithBridgePaletteNames(string inputFilePath, string[] bridgePaletteNames, string outputFilePath);
	}
}
