/*
 * Declares turning a file name into a display name; the default-injection attribute names
 * ICsvUtility, which extends this interface.
 */
using WelroLio.Core.Config;

namespace WelroLio.Core.Serialization
{
	[InjectByDefaultUsing(typeof(ICsvUtility))]
	public interface IDisplayNameConverter
	{
		string ConvertToDisplayName(string fileName);
	}
}
