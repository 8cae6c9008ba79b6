/*
 * Mirrors the three Next overloads of System.Random, so callers get random ints through an
 * interface.
 */
namespace WelroLio.Core.Utility
{
	public interface IRandomUtility
	{
		int Next();
		int Next(int maxValue);
		int Next(int minValue, int maxValue);
	}
}
