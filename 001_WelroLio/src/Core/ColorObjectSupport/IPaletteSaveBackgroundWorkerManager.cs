using WelroLio.Core.TaskProcessing;

namespace WelroLio.Core.ColorObjectSupport
{
    /// <summary>
    /// Queues palette saves, moves and deletes in the background.
    /// </summary>
    public interface IPaletteSaveBackgroundWorkerManager : IPaletteTaskManagerBase
    {
    }
}
