/*
 * Decides whether a color's display Lab falls outside a display's gamut and stores the answer in
 * the color's DisplayGamutInfos under a key built from display index, tolerance and Lab. Later
 * calls with the same key reuse that stored answer.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorUtility;
using WelroLio.Core.Config;

namespace WelroLio.Core.ColorObjectSupport {
  [InjectedSingleton]
  public class DisplayGamutInfoProvider : IDisplayGamutInfoProvider {
    private readonly IDisplayColorValueTransformer _displayColorValueTransformer;
    private readonly IDeltaEUtility _deltaEUtility;
    private readonly IDisplayGamutInfoKeyProvider _displayGamutInfoKeyProvider;
    public DisplayGamutInfoProvider(IDisplayColorValueTransformer displayColorValueTransformer, IDeltaEUtility deltaEUtility, IDisplayGamutInfoKeyProvider displayGamutInfoKeyProvider) {
      _displayColorValueTransformer = displayColorValueTransformer;
      _deltaEUtility = deltaEUtility;
      _displayGamutInfoKeyProvider = displayGamutInfoKeyProvider;
    }
    public DisplayGamutInfo GetOrGenerateDisplayGamutInfo(IColorDisplayValueContainer displayColorValues, int displayIndex, IDeltaETolerance deltaETolerance) {
      var lab = displayColorValues.DisplayLab;
      var key = _displayGamutInfoKeyProvider.GenerateKey(displayIndex, deltaETolerance, lab);
      DisplayGamutInfo displayGamutInfo;
      // Locking the dictionary itself keeps lookup, removal and insertion together for concurrent
      // callers on the same color.
      lock (displayColorValues.DisplayGamutInfos) {
        // A custom tolerance bypasses the stored result on every call and replaces it with a fresh
        // one.
        if (!displayColorValues.DisplayGamutInfos.TryGetValue(key, out displayGamutInfo) || deltaETolerance.IsCustomTolerance) {
          // Round-trips the Lab through the display transform; when the delta E between the
          // original and the returned Lab exceeds the tolerance's threshold, the color is marked
          // out of gamut.
          var lab2 = _displayColorValueTransformer.RoundtripLab(displayIndex, lab.L, lab.A, lab.B);
          var deltaE = _deltaEUtility.GetLabDeltaE(lab.L, lab.A, lab.B, lab2[0], lab2[1], lab2[2], deltaETolerance);
          var isOutOfGamut = deltaE > deltaETolerance.DisplayGamutThreshold;
          // Removing the old entry first keeps Add from meeting an existing key when a custom
          // tolerance recomputes.
          if (displayGamutInfo != null) {
            displayColorValues.DisplayGamutInfos.Remove(key);
          }
          displayGamutInfo = new DisplayGamutInfo(key, isOutOfGamut);
          displayColorValues.DisplayGamutInfos.Add(key, displayGamutInfo);
        }
      }
      return displayGamutInfo;
    }
  }
}
