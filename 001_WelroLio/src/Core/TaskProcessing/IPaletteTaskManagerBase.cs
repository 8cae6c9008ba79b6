/*
 * Lets callers cancel, or ask whether there is a running task, for the task tied to a given
 * palette.
 */
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.TaskProcessing
{
	public interface IPaletteTaskManagerBase
	{
		void CancelTaskFor(IPalette palette);
		bool HasRunningTaskFor(IPalette palette);
	}
}
