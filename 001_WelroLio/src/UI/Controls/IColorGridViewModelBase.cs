/*
 * Adds popup color and palette, a wait animation with status text, split and bridge color options,
 * column count, gamut warning flags and a done command on top of palette selection tracking.
 */
using System.Windows.Input;
using WelroLio.Core.ColorObjects;

namespace WelroLio.UI.Controls
{
	/*========================================================================*/

	public interface IColorGridViewModelBase : Models.IPaletteSelectionTrackingViewModelBase
	{
		bool CanDisplayColorPopup { get; set; }
		IColor PopupColor { get; }
		IPalette PopupPalette { get; }

		bool IsWaitAnimationVisible { get; set; }
		string WaitStatusText { get; }
		/// <summary>
		/// customText defaults to null, so a call without it passes only the useCustomText flag.
		/// </summary>
		void SetWaitStatusText(bool useCustomText, string customText = null);

		ColorSplitDisplayOptions ColorSplitDisplayOption { get; }
		bool ShouldHideBridgeColor { get; set; }
		int PaletteColumns { get; }
		bool CanShowDisplayGamutWarnings { get; }
		bool CanShowBridgeGamutWarnings { get; }

		ICommand DoneCommand { get; }
	}
}
