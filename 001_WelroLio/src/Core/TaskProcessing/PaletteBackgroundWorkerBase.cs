/*
 * Background worker tied to a single palette, set at construction and exposed so that task
 * managers can key workers by it.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Utility;

namespace WelroLio.Core.TaskProcessing
{
    public abstract class PaletteBackgroundWorkerBase : BackgroundWorkerBase, IPaletteBackgroundWorkerBase
    {
        protected PaletteBackgroundWorkerBase(IDelegateHelper delegateHelper, IPalette palette, ILogger logger)
            : base(delegateHelper)
        {
            Palette = palette;
        }

        public IPalette Palette { get; private set; }
    }
}
