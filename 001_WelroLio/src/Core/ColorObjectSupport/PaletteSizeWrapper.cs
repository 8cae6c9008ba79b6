/*
 * Presents a palette's column count mirrored within its min-max range, so a larger wrapper value
 * means fewer palette columns. Example: Min 2, Max 10 and palette Columns 3 give a wrapper value
 * of 9, and setting 9 writes 3 back.
 */
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.ColorObjectSupport
{
	public class PaletteSizeWrapper
	{
		private readonly Palette _palette;
		private int _convertedColumns;

		public PaletteSizeWrapper(Palette palette)
		{
			_palette = palette;
			ConvertFromPaletteToWrapper();
		}

		private void ConvertFromPaletteToWrapper()
		{
			_convertedColumns = _palette.MaxColumns - _palette.Columns + _palette.MinColumns;
		}

		public virtual int Columns
		{
			get { return _convertedColumns; }
			set
			{
				_convertedColumns = value;
				ConvertFromWrapperToPalette();
			}
		}

		private void ConvertFromWrapperToPalette()
		{
			_palette.Columns = _palette.MinColumns + (_palette.MaxColumns - _convertedColumns);
		}
	}
}
