/*
 * Builds the key for cached display gamut results from the display index, the tolerance's object
 * id and the Lab value's default key, so a change in any of these gives a separate entry.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;

namespace WelroLio.Core.ColorObjectSupport {
  [InjectedSingleton]
  public class DisplayGamutInfoKeyProvider : IDisplayGamutInfoKeyProvider {
    private const string DisplayGamutInfoIdFormat = @"DisplayIndex:{0} DETolerance:{1} {2}";
    public string GenerateKey(int displayIndex, IDeltaETolerance deltaETolerance, IColorValueLab colorValueLab) {
      return string.Format(
        DisplayGamutInfoIdFormat,
        displayIndex,
        deltaETolerance.ObjectId,
        colorValueLab.DefaultKey);
    }
  }
}
