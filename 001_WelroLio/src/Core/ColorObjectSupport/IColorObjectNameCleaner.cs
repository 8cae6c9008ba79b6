#region Using statements

using WelroLio.Core;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.ColorObjects;

#endregion

namespace WelroLio.Core.ColorObjectSupport
{
    #region Interface

    /// <summary>
    /// Cleans up names of palettes and colors that we don't have control over, generally to unique, short values.
    /// </summary>
    public interface IColorObjectNameCleaner
    {
        /// <summary>
        /// The result is derived from the palette and may differ from the palette's own name.
        /// </summary>
        string GetCleanShortName(IPalette palette);
    }

    #endregion
}
