#region Using statements

using WelroLio.Core.ColorObjects;

#endregion

namespace WelroLio.Core.Bridging
{
    #region Interface

    /// <summary>
    /// Resolves <see cref="IColor" /> objects that are bridged to the proper zenvira to display options.
    /// </summary>
    public interface IBridgeToItemResolver
    {
        /// <summary>
        /// Both methods return nothing and act on the palette they are given.
        /// </summary>
        void ResolveBridgeToItem(IPalette palette);
        void UpdateDefaultColorBridgeInfo(IPalette palette);
    }

    #endregion
}
