/*
 * Event payload for one extracted RGB color. It adds that value to the model context, target
 * palette and placeholder token held by the shared base class.
 */
using WelroLio.Core;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Models;

namespace WelroLio.UI.DnD {
	[IsImmutable]
	public class BridgeExtractedColorRequestedEventPayload : BridgeExtractedColorsRequestedEventPayloadBase {
		#region Constructor
		public BridgeExtractedColorRequestedEventPayload(
			IModelContext modelContext,
			IPalette palette,
			string placeholderToken,
			IColorValueRgb colorValueRgb)
			: base(modelContext, palette, placeholderToken) {
			ColorValueRgb = colorValueRgb;
		}
		#endregion

		#region Properties
		public IColorValueRgb ColorValueRgb { get; private set; }
		#endregion
	}
}
