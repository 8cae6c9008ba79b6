#region Using statements

using WelroLio.Core.ColorObjects;
using WelroLio.Core.Models;
using WelroLio.Core.TaskProcessing;

#endregion

namespace WelroLio.Core.Bridging
{
    #region Interface

    /// <summary>
    /// Defines a worker that can process in the background a palette that is being bridged, and contains the configuration
    /// options to control how the bridging operates.
    /// </summary>
    public interface IMatchExtractedColorsBackgroundWorker : IPaletteBackgroundWorkerBase
    {
        /// <summary>
        /// finishAction receives the resulting palette and a flag. The two booleans control D50 Lab
        /// checking and max delta E enforcement.
        /// </summary>
        void Configure(IModelContext modelContext, System.Action<IPalette, bool> finishAction, bool checkForD50LabValues, bool enforceMaxDeltaE);
    }

    #endregion
}
