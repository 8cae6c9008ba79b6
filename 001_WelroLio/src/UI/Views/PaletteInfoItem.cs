/*
 * A list item wrapping an optional palette.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.UI.Controls;

namespace WelroLio.UI.Views
{
	public class PaletteInfoItem : ListInfoItem<IPalette>
	{
		public PaletteInfoItem()
		{
		}

		public PaletteInfoItem(IPalette value)
			: base(value)
		{
		}

		public IPalette Palette
		{
			get { return Value; }
		}

		public override string Name
		{
			get
			{
				// Items holding a palette always report the palette's name, so a set Name only
				// shows on items without one, such as headers and the placeholder.
				return Palette != null ? Palette.Name : base.Name;
			}
			set
			{
				base.Name = value;
			}
		}
	}
}
