/*
 * Binds the generic list group to palette info items, adding nothing of its own.
 */
using WelroLio.UI.Controls;

namespace WelroLio.UI.Views
{
	public class PaletteInfoGroup : ListInfoGroup<PaletteInfoItem>
	{
	}
}
