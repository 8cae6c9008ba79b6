/*
 * A concrete painter that uses the base drawing unchanged and passes its dependencies straight to
 * the base constructor.
 */
using WelroLio.Core.Utility;

namespace WelroLio.UI.Controls
{
    public class ColorPainterStandard : ColorPainterBase
    {
        public ColorPainterStandard(IImageCache imageCache, IColorNoteLogic colorNoteLogic)
            : base(imageCache, colorNoteLogic)
        {
        }
    }
}
