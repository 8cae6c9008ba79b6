using WelroLio.Core.Utility;

namespace WelroLio.UI.Controls
{
    /// <summary>
    /// Uses the base drawing unchanged. Chosen for the Zenvira display style.
    /// </summary>
    public class ColorPainterZenvira : ColorPainterBase
    {
        public ColorPainterZenvira(IImageCache imageCache, IColorNoteLogic colorNoteLogic)
            : base(imageCache, colorNoteLogic)
        {
        }
    }
}
