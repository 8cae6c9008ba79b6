/*
 * Event payload carrying the paths of dropped files from which a palette is to be created, along
 * with the model context.
 */
using WelroLio.Core;
using WelroLio.Core.Models;

namespace WelroLio.UI.DnD {
	[IsImmutable]
	public class CreatePaletteFromDroppedFilesRequestedEventPayload : ModelContextEventPayloadBase {
		public CreatePaletteFromDroppedFilesRequestedEventPayload(IModelContext modelContext, string[] filePaths) : base(modelContext) {
			FilePaths = filePaths;
		}

		public string[] FilePaths { get; private set; }
	}
}
