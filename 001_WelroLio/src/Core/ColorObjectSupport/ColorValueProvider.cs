/*
 * Derives missing color values for a color from the values it already holds, and stores each
 * result in the same dictionary under a key from the key provider so later calls return the stored
 * object. Spectral data is the hub: D50 Lab is made from spectral, spectral can be rebuilt from
 * D50 Lab, and sRGB, XYZ and spec-specific Lab are made from the best spectral. Most getters check
 * and insert under the dictionary's SyncRoot, and nested getters take that lock again, which a C#
 * lock allows on the thread that already holds it. When no source exists, an ApplicationException
 * names the sources that were missing.
 */
using System;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Models;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ColorObjectSupport {
  [InjectedSingleton]
  public class ColorValueProvider : IColorValueProvider {
    private readonly IColorValueKeyProvider _colorValueKeyProvider;
    private readonly IColorValueFactory _colorValueFactory;

    public ColorValueProvider(IColorValueKeyProvider colorValueKeyProvider, IColorValueFactory colorValueFactory) {
      _colorValueKeyProvider = colorValueKeyProvider;
      _colorValueFactory = colorValueFactory;
    }

    /// <summary>
    /// Always throws, so the return null after each call only satisfies the method's return type
    /// and is never reached.
    /// </summary>
    private static void ThrowCannotProvideAutoColorValue(ColorSpaces desiredColorSpace, params ColorSpaces[] possibleSourceColorSpaces) {
      throw new ApplicationException(string.Format("Cannot generate desired colorspace {0} because the color is missing any of the possible source colorspaces: {1}.", desiredColorSpace, possibleSourceColorSpaces.ToCsvList()));
    }

    private static bool HasD50Lab(IColorValueDictionary colorValues) {
      return colorValues.HasD50Lab;
    }

    /// <summary>
    /// True when D50 Lab is stored or there is spectral data to compute it from.
    /// </summary>
    private static bool HasD50LabOrCanGenerate(IColorValueDictionary colorValues) {
      return HasD50Lab(colorValues) || HasSpectral(colorValues);
    }

    public IColorValueLab GetOrGenerateD50Lab(IColorValueDictionary colorValues) {
      var key = _colorValueKeyProvider.D50LabKey;
      // The lookup and the insert share one lock, so two threads cannot both build and add a D50
      // Lab for the same color.
      lock (colorValues.SyncRoot) {
        IColorValue colorValueLab;
        if (colorValues.TryGetValue(key, out colorValueLab)) {
          return (IColorValueLab)colorValueLab;
        }
        if (HasSpectral(colorValues)) {
          // Uses the default D50 spec so the computed value matches the D50 Lab key it is stored
          // under.
          var newColorValueLab = _colorValueFactory.CreateLab(colorValues.BestSpectral, ColorSpecListModel.DefaultD50ColorSpec);
          colorValues.Add(key, newColorValueLab);
          return newColorValueLab;
        }
        ThrowCannotProvideAutoColorValue(ColorSpaces.Lab, ColorSpaces.Spectral);
        return null;
      }
    }

    private bool HasLabForColorSpecOrCanGenerate(IColorValueDictionary colorValues, IColorSpec colorSpec) {
      var key = _colorValueKeyProvider.GenerateKeyLab(colorSpec);
      return colorValues.ContainsKey(key) || HasSpectralOrCanGenerate(colorValues) || HasRgb(colorValues);
    }

    /// <summary>
    /// The first ContainsKey runs outside the lock, and the lock is taken only once the spectral
    /// source is ready, so the key is checked again inside it in case another thread added it
    /// meanwhile. Sources are tried in order: spectral (stored or rebuilt from D50 Lab), then
    /// stored Rgb, then the exception.
    /// </summary>
    public IColorValueLab GetOrGenerateLabForColorSpec(IColorValueDictionary colorValues, IColorSpec colorSpec) {
      var key = _colorValueKeyProvider.GenerateKeyLab(colorSpec);
      if (!colorValues.ContainsKey(key)) {
        if (HasSpectralOrCanGenerate(colorValues)) {
          var spectral = GetOrGenerateBestSpectral(colorValues);
          lock (colorValues.SyncRoot) {
            if (!colorValues.ContainsKey(key)) {
              var newColorValueLab = _colorValueFactory.CreateLab(spectral, colorSpec);
              colorValues.Add(key, newColorValueLab);
              return newColorValueLab;
            }
            return (IColorValueLab)colorValues[key];
          }
        }
        // Reached when spectral cannot be obtained.
        if (HasRgb(colorValues)) {
          // Computes Lab from the stored Rgb under the requested spec.
          var newColorValueLab = _colorValueFactory.CreateLab(colorValues.Rgb, colorSpec);
          colorValues.Add(key, newColorValueLab);
          return newColorValueLab;
        }
        ThrowCannotProvideAutoColorValue(ColorSpaces.Lab, ColorSpaces.Spectral, ColorSpaces.Rgb);
        return null;
      }
      return (IColorValueLab)colorValues[key];
    }

    /// <summary>
    /// Lch is made only from a stored D50 Lab and never falls back to spectral, so a color holding
    /// spectral but no D50 Lab throws here until GetOrGenerateD50Lab has been called.
    /// </summary>
    public IColorValueLch GetOrGenerateD50Lch(IColorValueDictionary colorValues) {
      var key = _colorValueKeyProvider.D50LchKey;
      lock (colorValues.SyncRoot) {
        IColorValue colorValueLch;
        if (colorValues.TryGetValue(key, out colorValueLch)) {
          return (IColorValueLch)colorValueLch;
        }
        if (HasD50Lab(colorValues)) {
          var newColorValueLch = _colorValueFactory.CreateLch(colorValues.D50Lab);
          colorValues.Add(key, newColorValueLch);
          return newColorValueLch;
        }
        ThrowCannotProvideAutoColorValue(ColorSpaces.Lch, ColorSpaces.Lab);
        return null;
      }
    }

    private static bool HasSpectral(IColorValueDictionary colorValues) {
      return colorValues.HasSpectral;
    }

    /// <summary>
    /// Amounts to spectral present or D50 Lab present, because the spectral test repeats inside
    /// HasD50LabOrCanGenerate.
    /// </summary>
    private static bool HasSpectralOrCanGenerate(IColorValueDictionary colorValues) {
      return HasSpectral(colorValues) || HasD50LabOrCanGenerate(colorValues);
    }

    /// <summary>
    /// Returns whichever spectral the dictionary reports as best, and otherwise rebuilds one from
    /// D50 Lab. Past the check, spectral is absent, so D50 Lab must be stored; GetOrGenerateD50Lab
    /// then returns it directly and the two methods never recurse into each other.
    /// </summary>
    public IColorValueSpectral GetOrGenerateBestSpectral(IColorValueDictionary colorValues) {
      lock (colorValues.SyncRoot) {
        var existingValue = colorValues.BestSpectral;
        if (existingValue != null) {
          return existingValue;
        }
        if (!HasD50LabOrCanGenerate(colorValues)) {
          ThrowCannotProvideAutoColorValue(ColorSpaces.Spectral, ColorSpaces.Lab);
        }
        var d50Lab = GetOrGenerateD50Lab(colorValues);
        var newSpectral = _colorValueFactory.CreateSpectral(d50Lab);
        // Stored through the keyless Add overload, unlike the keyed values elsewhere in this
        // class.
        colorValues.Add(newSpectral);
        return newSpectral;
      }
    }

    private bool HasSrgb(IColorValueDictionary colorValues) {
      var key = _colorValueKeyProvider.GenerateKey(ColorSpaces.sRgb);
      return colorValues.ContainsKey(key);
    }

    private bool HasSrgbOrCanGenerate(IColorValueDictionary colorValues) {
      return HasSrgb(colorValues) || HasSpectralOrCanGenerate(colorValues);
    }

    /// <summary>
    /// sRGB is reached only through spectral, so a color holding D50 Lab but no spectral also gains
    /// a stored spectral value as a side effect.
    /// </summary>
    public IColorValueRgb GetOrGenerateSrgb(IColorValueDictionary colorValues) {
      var key = _colorValueKeyProvider.GenerateKey(ColorSpaces.sRgb);
      lock (colorValues.SyncRoot) {
        IColorValue sRgb;
        if (colorValues.TryGetValue(key, out sRgb)) {
          return (IColorValueRgb)sRgb;
        }
        if (HasSpectralOrCanGenerate(colorValues)) {
          var bestSpectral = GetOrGenerateBestSpectral(colorValues);
          var newSrgb = _colorValueFactory.CreateSrgb(bestSpectral);
          colorValues.Add(key, newSrgb);
          return newSrgb;
        }
        ThrowCannotProvideAutoColorValue(ColorSpaces.sRgb, ColorSpaces.Spectral);
        return null;
      }
    }

    private static bool HasRgb(IColorValueDictionary colorValues) {
      return colorValues.HasRgb;
    }

    /// <summary>
    /// Never generates anything: it returns a stored Rgb or throws.
    /// </summary>
    public IColorValueRgb GetOrGenerateRgb(IColorValueDictionary colorValues) {
      var key = _colorValueKeyProvider.GenerateKey(ColorSpaces.Rgb);
      lock (colorValues.SyncRoot) {
        IColorValue rgb;
        if (colorValues.TryGetValue(key, out rgb)) {
          return (IColorValueRgb)rgb;
        }
        ThrowCannotProvideAutoColorValue(ColorSpaces.Rgb);
        return null;
      }
    }

    /// <summary>
    /// Display RGB is keyed by display index and spec, so each pair is stored separately, and it is
    /// computed from the Lab for that spec, which may itself be built from spectral or Rgb first.
    /// </summary>
    public IColorValueDisplayRgb GetOrGenerateDisplayRgb(IColorValueDictionary colorValues, int displayIndex, IColorSpec colorSpec) {
      var key = _colorValueKeyProvider.GenerateKeyDisplayRgb(displayIndex, colorSpec);
      if (!colorValues.ContainsKey(key)) {
        // Passes when Lab for this spec is already stored, or when spectral, D50 Lab or Rgb is
        // available.
        if (!HasLabForColorSpecOrCanGenerate(colorValues, colorSpec)) {
          ThrowCannotProvideAutoColorValue(ColorSpaces.Rgb, ColorSpaces.Lab);
        }
        var lab = GetOrGenerateLabForColorSpec(colorValues, colorSpec);
        var newColorValueRgb = _colorValueFactory.CreateDisplayRgb(lab, displayIndex);
        colorValues.Add(key, newColorValueRgb);
        return newColorValueRgb;
      }
      return (IColorValueDisplayRgb)colorValues[key];
    }

    /// <summary>
    /// Follows the sRGB route: return the stored value, otherwise compute from the best spectral,
    /// which may first be rebuilt from D50 Lab.
    /// </summary>
    public IColorValueXyz GetOrGenerateXyz(IColorValueDictionary colorValues) {
      var key = _colorValueKeyProvider.GenerateKey(ColorSpaces.Xyz);
      lock (colorValues.SyncRoot) {
        IColorValue xyz;
        if (colorValues.TryGetValue(key, out xyz)) {
          return (IColorValueXyz)xyz;
        }
        if (!HasSpectralOrCanGenerate(colorValues)) {
          ThrowCannotProvideAutoColorValue(ColorSpaces.Xyz, ColorSpaces.Spectral);
        }
        var bestSpectral = GetOrGenerateBestSpectral(colorValues);
        var newXyz = _colorValueFactory.CreateXyz(bestSpectral);
        colorValues.Add(key, newXyz);
        return newXyz;
      }
    }
  }
}
