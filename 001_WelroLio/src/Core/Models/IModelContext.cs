/*
 * Declares a named context that gathers the palette, tolerance, lighting, filter, display and
 * bridge selection models. The read-only members after the models expose single selected values
 * alongside those models. DisplayIndexProvider is the only model without a setter.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Models
{
    public interface IModelContext
    {
        string Name { get; set; }
        bool IsPrimary { get; set; }
        bool ShouldLoadFullColorsByDefault { get; set; }

        IPaletteSelectionModel PaletteSelectionModel { get; set; }
        IDeltaEToleranceSelectionModel DeltaEToleranceSelectionModel { get; set; }
        ILightingSpecSelectionModel LightingSpecSelectionModel { get; set; }
        IPaletteFilterModel PaletteFilterModel { get; set; }
        ICurrentDisplayIndexProvider DisplayIndexProvider { get; }
        IBridgeToItemSelectionModel BridgeToItemSelectionModel { get; set; }

        IPalette SelectedPalette { get; }
        bool HasSelectedPalette { get; }
        IDeltaETolerance SelectedDeltaETolerance { get; }
        IColorSpec SelectedLightingSpec { get; }
        int DisplayIndex { get; }
        INamedBridgeItem InternalSelectedBridgeToItem { get; }
    }
}
