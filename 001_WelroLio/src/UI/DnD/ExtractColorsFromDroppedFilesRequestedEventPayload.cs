/*
 * Event payload asking for colors to be extracted from dropped files into a palette. It carries
 * the file paths along with the model context, palette and placeholder token from the base class.
 */
using WelroLio.Core;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Models;

namespace WelroLio.UI.DnD {
	[IsImmutable]
	public class ExtractColorsFromDroppedFilesRequestedEventPayload : BridgeExtractedColorsRequestedEventPayloadBase {
		#region Constructor
		public ExtractColorsFromDroppedFilesRequestedEventPayload(
			IModelContext modelContext,
			IPalette palette,
			string placeholderToken,
			string[] filePaths)
			: base(modelContext, palette, placeholderToken) {
			FilePaths = filePaths;
		}
		#endregion

		#region Properties
		public string[] FilePaths { get; private set; }
		#endregion
	}
}
