/*
 * Merges sRGB and HTML color values from a CSV file into a spectral CXF palette, matching colors
 * by name. UpdateCxfFileWithSrgbDataFromCsv reads both files and calls
 * MergeInSrgbPaletteColorData. It writes the CXF file back only when every color on both sides
 * found a match; otherwise it throws with the lists of unmatched colors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Serialization;
using WelroLio.Core.Config;

namespace WelroLio.Core.ImportExport {
   [InjectedSingleton]
   public class PaletteMerger : IPaletteMerger {
      private readonly ICxf2PaletteConverter _cxfPaletteConverter;
      private readonly ICsvPaletteConverter _csvPaletteConverter;

      public PaletteMerger(ICxf2PaletteConverter cxfPaletteConverter, ICsvPaletteConverter csvPaletteConverter) {
         _cxfPaletteConverter = cxfPaletteConverter;
         _csvPaletteConverter = csvPaletteConverter;
      }

      public void UpdateCxfFileWithSrgbDataFromCsv(SrgbHtmlImportSpecification importSpec) {
         // Only the first palette in the CXF file is merged.
         IList<Palette> palettes = _cxfPaletteConverter.ReadFromFile(importSpec.SpectralPaletteCxfPath, PaletteTypes.System);
         Palette srgbPalette = _csvPaletteConverter.ReadFromSrgbHtmlDataFile(importSpec);

         if (palettes.Count < 1 || srgbPalette == null)
            throw new ApplicationException("Invalid data files detected.");

         Palette spectralPalette = palettes[0];

         List<Color> missingSpectralColors;
         List<Color> missingSrgbColors;
         MergeInSrgbPaletteColorData(spectralPalette, srgbPalette, out missingSpectralColors, out missingSrgbColors);

         // The file is left unchanged if either side has unmatched colors, even though the matched
         // colors were already updated in memory.
         if (missingSpectralColors.Count > 0 || missingSrgbColors.Count > 0)
            throw new PaletteMergeException("Unable to write file when non-matching colors found.", missingSpectralColors, missingSrgbColors);

         _cxfPaletteConverter.WritePaletteToFile(spectralPalette, importSpec.SpectralPaletteCxfPath);
      }

      public void MergeInSrgbPaletteColorData(Palette spectralPalette, Palette srgbPalette, out List<Color> missingSpectralColors, out List<Color> missingSrgbColors) {

         missingSpectralColors = new List<Color>();
         missingSrgbColors = new List<Color>();
         var mergedSrgbColors = new List<Color>();

         // Matched spectral colors are updated in place, so the spectral palette changes as a side
         // effect.
         foreach (Color spectralColor in spectralPalette.Colors) {
            Color spectralColorCopy = spectralColor;
            // Matching is by exact name, and the first sRGB color with that name is used.
            Color srgbColor = (Color)srgbPalette.Colors.FirstOrDefault(color => (color.Name == spectralColorCopy.Name));
            if (srgbColor == null)
               missingSpectralColors.Add(spectralColor);
            else {
               mergedSrgbColors.Add(srgbColor);
                spectralColor.ColorValues.Replace(srgbColor.ColorValues.Srgb.DefaultKey, srgbColor.ColorValues.Srgb);
                spectralColor.ColorValues.Replace(srgbColor.ColorValues.Html.DefaultKey, srgbColor.ColorValues.Html);
            }
         }

         // For example, spectral colors {A, B, C} and sRGB colors {A, C, D} give missing spectral
         // [B] and merged [A, C]; since 2 < 3, D is added to missing sRGB.
         if (mergedSrgbColors.Count < srgbPalette.Colors.Count) {
            foreach (Color srgbColor in srgbPalette.Colors) {
               if (!mergedSrgbColors.Contains(srgbColor))
                  missingSrgbColors.Add(srgbColor);
            }
         }
      }
   }
}
