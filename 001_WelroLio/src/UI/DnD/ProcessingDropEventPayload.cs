/*
 * Event payload with a single flag saying whether a drop is being processed, set through the
 * constructor.
 */
using WelroLio.Core;

namespace WelroLio.UI.DnD {
	[IsImmutable]
	public class ProcessingDropEventPayload {
		#region Constructor
		public ProcessingDropEventPayload(bool isProcessingDrop) {
			IsProcessingDrop = isProcessingDrop;
		}
		#endregion

		#region Properties
		public bool IsProcessingDrop { get; private set; }
		#endregion
	}
}
