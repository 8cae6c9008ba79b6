/*
 * Event payload carrying matched colors together with the model context, a target palette and a
 * placeholder token. It holds the same palette and token fields as
 * BridgeExtractedColorsRequestedEventPayloadBase but derives directly from
 * ModelContextEventPayloadBase.
 */
using System.Collections.Generic;
using WelroLio.Core;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Models;

namespace WelroLio.UI.DnD {
	[IsImmutable]
	public class ExtractedColorsMatchedEventPayload : ModelContextEventPayloadBase {
		#region Constructor
		public ExtractedColorsMatchedEventPayload(IModelContext modelContext, IPalette palette, string placeholderToken, IList<IColor> colors)
			: base(modelContext) {
			Palette = palette;
			PlaceholderToken = placeholderToken;
			Colors = colors;
		}
		#endregion

		#region Properties
		public IPalette Palette { get; private set; }
		public string PlaceholderToken { get; private set; }
		public IList<IColor> Colors { get; private set; }
		#endregion
	}
}
