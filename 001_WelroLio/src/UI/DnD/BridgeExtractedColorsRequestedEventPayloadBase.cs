/*
 * Shared base for payloads that request extracted colors for a palette. It holds that palette and
 * a placeholder token alongside the model context passed to ModelContextEventPayloadBase.
 */
using WelroLio.Core;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Models;

namespace WelroLio.UI.DnD {
	public abstract class BridgeExtractedColorsRequestedEventPayloadBase : ModelContextEventPayloadBase {
		#region Constructor
		protected BridgeExtractedColorsRequestedEventPayloadBase(IModelContext modelContext, IPalette palette, string placeholderToken)
			: base(modelContext) {
			Palette = palette;
			PlaceholderToken = placeholderToken;
		}
		#endregion

		#region Properties
		public IPalette Palette { get; private set; }
		public string PlaceholderToken { get; private set; }
		#endregion
	}
}
