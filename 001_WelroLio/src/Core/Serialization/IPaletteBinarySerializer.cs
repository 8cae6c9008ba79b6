/*
 * Declares reading and writing a single palette as a file by path.
 */
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Serialization
{
	public interface IPaletteBinarySerializer
	{
		Palette ReadPalette(string filePath);
		void WritePalette(Palette palette, string filePath);
	}
}
