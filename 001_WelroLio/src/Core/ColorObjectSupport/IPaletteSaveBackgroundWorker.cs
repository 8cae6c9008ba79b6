/*
 * Extends the shared palette background worker with Configure. Configure takes the event source
 * palette, an optional app-quit debug source string and a flag, false by default, for moving the
 * palette file.
 */
using System;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.TaskProcessing;

namespace WelroLio.Core.ColorObjectSupport {
    public interface IPaletteSaveBackgroundWorker : IPaletteBackgroundWorkerBase {
        String AppQuitDebugSource { get; }

        void Configure(IPalette eventSourcePalette, String appQuitDebugSource = null, bool shouldMovePaletteFile = false);
    }
}
