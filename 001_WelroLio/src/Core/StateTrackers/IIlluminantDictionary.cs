/*
 * Declares lookup of illuminants by string key; the default-injection attribute names
 * IIlluminantStateTracker, which extends this interface.
 */
using WelroLio.Core.Config;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.StateTrackers
{
	[InjectByDefaultUsing(typeof(IIlluminantStateTracker))]
	public interface IIlluminantDictionary
	{
		IlluminantColor this[string illuminantKey] { get; }
		bool ContainsIlluminant(string illuminantKey);
	}
}
