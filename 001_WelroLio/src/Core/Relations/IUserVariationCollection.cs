/*
 * Declares a color collection with adding, a count and get-only indexing.
 */
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Relations
{
	public interface IUserVariationCollection
	{
		void AddColor(Color colorToAdd);
		int Count { get; }
		Color this[int index] { get; }
	}
}
