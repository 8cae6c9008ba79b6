#region Using statements

using WelroLio.Core.ColorObjects;
using WelroLio.Core.TaskProcessing;

#endregion

namespace WelroLio.Core.Bridging
{
    #region Interface

    /// <summary>
    /// Facilitates managing a single worker that can generate bridging in the background in order to reuse bridging when
    /// possible.
    /// </summary>
    public interface IBridgeBackgroundWorkerManager : IPaletteTaskManagerBase
    {
        /// <summary>
        /// The palette and both condition sets are passed in one call. The implementation decides
        /// what the returned flag means.
        /// </summary>
        bool SetAndBeginBridging(IPalette palette,
                                 BridgeConditionsSet bridgeConditions,
                                 DisplayGamutConditionsSet displayGamutConditions);
    }

    #endregion
}
