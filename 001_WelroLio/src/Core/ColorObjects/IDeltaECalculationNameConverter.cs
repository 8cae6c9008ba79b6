/*
 * Converts Delta E calculation values to their string names and parses those strings back into the
 * enum.
 */
namespace WelroLio.Core.ColorObjects
{
    public interface IDeltaECalculationNameConverter
    {
        DeltaECalculations GetDeltaCalculationFromString(string deStringValue);

        string GetDeltaEStringFromEnum(DeltaECalculations deEnumValue);
    }
}
