/*
 * Lists custom resource kinds a file can carry; NotSet is the default value.
 */
namespace WelroLio.Core.Serialization
{
	public enum FileCustomResourceTypes
	{
		NotSet,
		Palette,
		FanDeck,
		MeasurementMatch,
	}
}
