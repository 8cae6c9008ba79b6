using WelroLio.Core.ColorObjects;

namespace WelroLio.UI.Controls
{
	public interface IColorGridLogic
	{
		/// <summary>
		/// Moves the drag placeholder to dragOverColorIndex; returns whether it changed.
		/// </summary>
		bool UpdateDragPlaceholder(IPalette palette, int dragOverColorIndex);
		int LastPlaceholderIndex { get; }
	}
}
