/*
 * Event payload carrying the status text to display, set once through the constructor.
 */
using WelroLio.Core;

namespace WelroLio.UI.Core {
	[IsImmutable]
	public class StatusUpdateRequestedEventPayload {
		#region Constuctor
		public StatusUpdateRequestedEventPayload(string statusText) {
			StatusText = statusText;
		}
		#endregion

		#region Properties
		public string StatusText { get; private set; }
		#endregion
	}
}
