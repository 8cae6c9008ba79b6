/*
 * Event payload asking for the main window to be shown; it has no fields.
 */
using WelroLio.Core;

namespace WelroLio.UI.Core {
	[IsImmutable]
	public class ShowMainWindowRequestedEventPayload {
		#region Constuctor
		public ShowMainWindowRequestedEventPayload() { }
		#endregion
	}
}
