/*
 * Declares a background worker that starts and cancels through Begin calls, reports running and
 * cancelled state, and passes itself to WorkComplete. The palette variant adds its palette.
 */
using System;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.TaskProcessing
{
    public interface IBackgroundWorkerBase
    {
        event Action<IBackgroundWorkerBase> WorkComplete;
        bool IsRunning { get; }
        bool WasCancelled { get; }
        void BeginRun();
        void BeginCancel();
    }

    public interface IPaletteBackgroundWorkerBase : IBackgroundWorkerBase
    {
        IPalette Palette { get; }
    }
}
