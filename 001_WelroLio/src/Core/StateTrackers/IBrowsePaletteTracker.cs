/*
 * Holds settable open flags for the relation, tags, color simulation, 3D cloud and 3D book
 * windows.
 */
namespace WelroLio.Core.StateTrackers
{
	public interface IBrowsePaletteTracker
	{
		bool IsRelationWindowOpen { get; set; }
		bool IsTagsWindowOpen { get; set; }
		bool IsColorSimulationOpen { get; set; }
		bool Is3DCloudWindowOpen { get; set; }
		bool Is3DBookWindowOpen { get; set; }
	}
}
