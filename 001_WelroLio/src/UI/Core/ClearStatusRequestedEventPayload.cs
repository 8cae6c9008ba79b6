/*
 * Event payload asking for the status display to be cleared; it carries no data.
 */
using WelroLio.Core;

namespace WelroLio.UI.Core {
	[IsImmutable]
	public class ClearStatusRequestedEventPayload {
		#region Constuctor
		public ClearStatusRequestedEventPayload() { }
		#endregion
	}
}
