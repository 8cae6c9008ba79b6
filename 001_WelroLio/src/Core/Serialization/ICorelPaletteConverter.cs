/*
 * Declares conversion between one palette and one palette file by path, with settings supplied
 * when writing.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ImportExport;

namespace WelroLio.Core.Serialization
{
	public interface ICorelPaletteConverter
	{
		Palette ConvertFromFile(string filePath);

		void ConvertToFile(Palette palette, IPaletteExportSettings convertSettings, string filePath);
	}
}
