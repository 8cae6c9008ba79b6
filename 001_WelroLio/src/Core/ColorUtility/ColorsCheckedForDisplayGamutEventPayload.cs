/*
 * Event payload naming a palette and the first and last indexes of the colours just checked for
 * display gamut.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Events;

namespace WelroLio.Core.ColorUtility
{
	[IsImmutable]
	public class ColorsCheckedForDisplayGamutEventPayload : ColorsProcessedEventPayload
	{
		public ColorsCheckedForDisplayGamutEventPayload(IPalette palette, int firstProcessedColorIndex, int lastProcessedColorIndex)
			: base(palette, firstProcessedColorIndex, lastProcessedColorIndex)
		{
		}
	}
}
