/*
 * Describes a named, identified Delta E tolerance: which calculation it uses, the display and
 * bridge gamut thresholds, and the L, C and H constants that some calculations take.
 */
namespace WelroLio.Core.ColorObjects
{
    public interface IDeltaETolerance : INamedIdentifiedItem
    {
        DeltaECalculations DeltaECalculation { get; set; }
        double DisplayGamutThreshold { get; set; }
        double BridgeGamutThreshold { get; set; }
        bool IsSystemTolerance { get; }
        bool IsCustomTolerance { get; }
        /// <summary>
        /// For each of L, C and H, one flag tells whether the constant applies to the calculation
        /// and another whether it may be edited.
        /// </summary>
        bool UsesLConstant { get; }
        bool UsesCConstant { get; }
        bool UsesHConstant { get; }
        bool IsLConstantEditable { get; }
        bool IsCConstantEditable { get; }
        bool IsHConstantEditable { get; }
        double LConstant { get; set; }
        double CConstant { get; set; }
        double HConstant { get; set; }
    }
}
