/*
 * Produces the name written out for a color on export. Names pass through unchanged unless prefix
 * stripping is requested or a master standard is exported as ColorExportTypes.Bridge; in that case
 * the name is compacted and given the suffix.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;

namespace WelroLio.Core.ColorObjectSupport {
  public class ExportColorNameGetter : IExportColorNameGetter {
    private const string ZenviraPrefix = "ZENVIRA ";
    private const string DigitalBridgeColorSuffix = " DB";
    private const int MaxUnprefixedBridgeColorNameLength = 29;

    public string GetColorNameForExport(string originalColorName, ColorExportTypes colorExportType, bool isMasterStandard, bool shouldStripZenviraFromColorNames = false) {
      var hasZenviraPrefix = originalColorName.NameHasZenviraPrefix();
      var unprefixedColorName = hasZenviraPrefix
                                  ? originalColorName.Substring(ZenviraPrefix.Length)
                                  : originalColorName;
      // Stripping takes precedence over every other rule, including the non-Bridge case.
      if (shouldStripZenviraFromColorNames) {
        return unprefixedColorName;
      }
      if (colorExportType != ColorExportTypes.Bridge || !isMasterStandard) {
        return originalColorName;
      }
      // For example, the prefix followed by "12-34 AB" becomes "P12-34 AB", then "P1234AB" once
      // hyphens and spaces are removed, and finally "P1234AB DB"; a compacted name longer than 29
      // characters is cut to 29 before the suffix is added.
      if (hasZenviraPrefix) {
        unprefixedColorName = "P" + unprefixedColorName;
      }
      var stripSpecials = unprefixedColorName.Replace("-", "").Replace(" ", "");
      string trimmedBridgeName;
      if (stripSpecials.Length > MaxUnprefixedBridgeColorNameLength) {
        trimmedBridgeName = stripSpecials.Substring(0, MaxUnprefixedBridgeColorNameLength);
      } else {
        trimmedBridgeName = stripSpecials;
      }
      return trimmedBridgeName + DigitalBridgeColorSuffix;
    }
  }
}
