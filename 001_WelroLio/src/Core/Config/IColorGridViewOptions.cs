namespace WelroLio.Core.Config
{
    /// <summary>
    /// Interface for model that accepts, stores, and persists UI options
    /// regarding color grid view display.
    /// </summary>
    [InjectByDefaultUsing(typeof(OptionsModel))]
    public interface IColorGridViewOptions : IBaseOptionsModel
    {
        /// <summary>
        /// Whether bridge colors are shown split.
        /// </summary>
        bool IsBridgeSplitColorVisible { get; set; }

        /// <summary>
        /// Whether display gamut warnings can be shown.
        /// </summary>
        bool CanShowDisplayGamutWarnings { get; set; }

        /// <summary>
        /// Whether bridge gamut warnings can be shown.
        /// </summary>
        bool CanShowBridgeGamutWarnings { get; set; }

        /// <summary>
        /// Whether hidden color values can be shown; read-only.
        /// </summary>
        bool CanShowHiddenColorValues { get; }
    }
}
