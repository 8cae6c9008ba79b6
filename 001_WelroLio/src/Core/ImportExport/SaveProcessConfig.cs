/*
 * Holds the inputs of one palette save: the palette, the target file path, the export settings and
 * whether the fan deck is encrypted, all fixed by the constructor since the setters are private.
 */
using System;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.ImportExport
{
	[Serializable]
	public class SaveProcessConfig : ISaveProcessConfig
	{
		public SaveProcessConfig(IPalette palette, string path, IPaletteExportSettings exportSettings, bool shouldEncryptFanDeck)
		{
			Palette = palette;
			FilePathToSave = path;
			ExportSettings = exportSettings;
			ShouldEncryptFanDeck = shouldEncryptFanDeck;
		}

		public IPalette Palette { get; private set; }
		public string FilePathToSave { get; private set; }
		public IPaletteExportSettings ExportSettings { get; private set; }
		public bool ShouldEncryptFanDeck { get; private set; }
	}
}
