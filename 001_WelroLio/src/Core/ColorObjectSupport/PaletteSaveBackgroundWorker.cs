/*
 * Runs one palette file operation in the background. Configure sets the mode, and DoWork then
 * either moves the palette's file or saves the palette, with save status reported against the
 * configured event-source palette.
 */
using System.ComponentModel;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.TaskProcessing;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ColorObjectSupport
{
    public class PaletteSaveBackgroundWorker : PaletteBackgroundWorkerBase, IPaletteSaveBackgroundWorker
    {
        private readonly IPaletteSaver _paletteSaver;
        /// <summary>
        /// Stays null if Configure is never called; PaletteSaver.SavePalette then uses the palette
        /// itself as the event source.
        /// </summary>
        private IPalette _eventSourcePalette;
        private bool _shouldMovePaletteFile;

        public PaletteSaveBackgroundWorker(IDelegateHelper delegateHelper, IPalette palette, ILogger logger, IPaletteSaver paletteSaver)
            : base(delegateHelper, palette, logger)
        {
            _paletteSaver = paletteSaver;
        }

        /// <summary>
        /// Read by the manager when the work completes, to resume the quit suspension under this
        /// label. A null value makes the manager fall back to its active-save label.
        /// </summary>
        public string AppQuitDebugSource { get; private set; }

        public void Configure(IPalette eventSourcePalette, string appQuitDebugSource, bool shouldMovePaletteFile)
        {
            _eventSourcePalette = eventSourcePalette;
            AppQuitDebugSource = appQuitDebugSource;
            _shouldMovePaletteFile = shouldMovePaletteFile;
        }

        protected override void DoWork(DoWorkEventArgs e)
        {
            // A move request skips saving entirely.
            if (_shouldMovePaletteFile)
            {
                _paletteSaver.MovePaletteFile(Palette);
                return;
            }
            _paletteSaver.SavePalette(Palette, _eventSourcePalette);
        }
    }
}
