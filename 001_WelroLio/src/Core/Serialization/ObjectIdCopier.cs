/*
 * Copies object IDs from one palette onto another: first the palette's own ID, then each source
 * color's ID onto the target color found under the same name. Target colors with no matching name
 * are left as they were.
 */
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;

namespace WelroLio.Core.Serialization
{
    [InjectedSingleton]
    public class ObjectIdCopier : IObjectIdCopier
    {
        private readonly IPaletteColorSearcher _paletteColorSearcher;

        public ObjectIdCopier(IPaletteColorSearcher paletteColorSearcher)
        {
            _paletteColorSearcher = paletteColorSearcher;
        }

        public void CopyObjectIds(Palette fromPalette, Palette toPalette)
        {
            toPalette.ObjectId = fromPalette.ObjectId;

            foreach (Color eachFromColor in fromPalette.Colors)
            {
                Color toColor = _paletteColorSearcher.FindByName(toPalette, eachFromColor.Name);

                // The desired "toColor" might not exist in the palette.
                if (toColor != null)
                {
                    // Only the ID is overwritten here; the target color's name and other fields
                    // are untouched.
                    toColor.ObjectId = eachFromColor.ObjectId;
                }
            }
        }
    }
}
