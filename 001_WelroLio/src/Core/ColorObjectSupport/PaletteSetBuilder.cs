/*
 * Groups palettes into sets named after the folders that hold their data files, sorts the sets and
 * the palettes in them by name, and puts an "all palettes" set first. CreatePaletteSets walks the
 * palettes once, filling a dictionary keyed by parent folder. SortSetsAndPalettes then orders that
 * dictionary's values, and AddAllPalettesSet inserts the combined set at index 0. Palettes with no
 * data path, or whose file sits directly in the root folder, get no folder set, but they still
 * appear in the all-palettes set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ColorObjectSupport {
   [InjectedSingleton]
   public class PaletteSetBuilder : IPaletteSetBuilder {
      private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
      private static readonly bool IsLogDebugEnabled = Log.IsDebugEnabled;
      /// <summary>
      /// Fixed object id given to the all-palettes set on every build, so that set keeps the same
      /// id across rebuilds.
      /// </summary>
      public const string AllPalettesSetObjectId = "5FC4084B-E0F3-4e57-9C2A-A24CB2DF47D1";

      private readonly IFileUtility _fileUtility;
      private readonly IAppLevelModel _appLevelModel;

      public PaletteSetBuilder(IFileUtility fileUtility, IAppLevelModel appLevelModel) {
         _fileUtility = fileUtility;
         _appLevelModel = appLevelModel;
      }

      public IList<PaletteSet> CreatePaletteSets(string rootPaletteDir, List<Palette> palettes) {
         Dictionary<string, PaletteSet> parentDirToPaletteSetDictionary = new Dictionary<string, PaletteSet>();
         
         foreach (var palette in palettes) {
            // A palette with no data path has no folder to group by, so it is skipped here but is
            // still added to the all-palettes set below.
            if (palette.LocalDataFilePath == null) {
               if (IsLogDebugEnabled)
                  Log.DebugFormat("Palette [{0}] will not be in any subsets because it does not have a data path set.", palette);
               continue;
            }
            
            string parentDir = _fileUtility.GetParentFullPath(palette.LocalDataFilePath);
            if (_fileUtility.ArePathsEqual(rootPaletteDir, parentDir))
               continue; // This palette is in root folder. It won't be in a palette subset.

            PaletteSet paletteSet;
            // The first palette seen in a folder creates that folder's set; later palettes from
            // the same folder reuse it through the dictionary.
            if (!parentDirToPaletteSetDictionary.TryGetValue(parentDir, out paletteSet)) {
               paletteSet = new PaletteSet { Name = _fileUtility.GetDirOrFileName(parentDir) };
               parentDirToPaletteSetDictionary.Add(parentDir, paletteSet);
            }
            paletteSet.Palettes.Add(palette);
         }

         // Sorting happens before the all-palettes set is inserted, so that set stays at index 0
         // whatever its name. For example, folders "Reds" and "Blues" give [All, Blues, Reds].
         var sortedPaletteSets = SortSetsAndPalettes(parentDirToPaletteSetDictionary);
         AddAllPalettesSet(sortedPaletteSets, palettes);
         return sortedPaletteSets;
      }

      private void AddAllPalettesSet(IList<PaletteSet> paletteSets, List<Palette> palettes) {
         // The set is built from the full input list, including palettes that were skipped from
         // the folder sets.
         var allPaletteSet = new PaletteSet(palettes.ToArray()) {
            Name = _appLevelModel.AllSystemPalettesGroupName,
            ObjectId = AllPalettesSetObjectId,
            PaletteSetType = PaletteSetTypes.AllPalettes,
         };
         
         paletteSets.Insert(0, allPaletteSet);
      }

      private static List<PaletteSet> SortSetsAndPalettes(Dictionary<string, PaletteSet> parentDirToPaletteSetDictionary) {
         List<PaletteSet> sortedPaletteSets = parentDirToPaletteSetDictionary.Values.ToList();

         // string.Compare here is culture-sensitive, and a null name sorts before any other name.
         sortedPaletteSets.Sort((x, y) => string.Compare(x.Name, y.Name));
         foreach (var paletteSet in sortedPaletteSets) {
            paletteSet.Palettes.SortByPaletteName();
         }
         return sortedPaletteSets;
      }

   }
}
