#region Using statements

using System.Collections.Generic;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Models;
using WelroLio.Core.TaskProcessing;

#endregion

namespace WelroLio.Core.Bridging
{
    #region Interface

    /// <summary>
    /// Defines a library to perform closest matching of extracted colors to Zenvira colors.
    /// </summary>
    public interface IMatchExtractedColorsWorkerManager : IPaletteTaskManagerBase
    {
        /// <summary>
        /// Begins matching of the color service colors.
        /// </summary>
        /// <param name="palette">The palette whose colors need match.</param>
        /// <param name="modelContext">The model context.</param>
        /// <param name="finishAction">The finish action.</param>
        void BeginMatching(IPalette palette, IModelContext modelContext, System.Action<IPalette, bool> finishAction);
        /// <summary>
        /// Inputs may be loose colors or a single RGB value, yet the finish action still receives
        /// an IPalette.
        /// </summary>
        void BeginMatching(IList<IColor> colors, IModelContext modelContext, System.Action<IPalette, bool> finishAction);
        void BeginMatching(IColorValueRgb colorValueRgb, IModelContext modelContext, System.Action<IPalette, bool> finishAction);
    }

    #endregion
}
