/*
 * Declares copying object ids from one palette onto another palette.
 */
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Serialization
{
	public interface IObjectIdCopier
	{
		void CopyObjectIds(Palette fromPalette, Palette toPalette);
	}
}
