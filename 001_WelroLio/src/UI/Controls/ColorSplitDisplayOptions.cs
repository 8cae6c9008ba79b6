/*
 * NotSet is first, so a default value is NotSet rather than Auto.
 */
namespace WelroLio.UI.Controls
{
	public enum ColorSplitDisplayOptions
	{
		NotSet,
		Auto,
		OriginalOnly,
		BridgeOnly
	}
}
