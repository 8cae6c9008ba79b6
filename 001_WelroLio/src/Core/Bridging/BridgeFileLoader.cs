/*
 * Loads named bridge palettes from CXF files in the preset bridge palette folder and caches them
 * in memory by name. A lookup checks the cache first and then resolves the file path. A missing
 * file is logged and yields null, and otherwise the first palette read from the file is stored and
 * returned. Failed lookups are not cached, so a missing file is looked for again on every call.
 */
using System.Collections.Generic;
using System.Linq;
using log4net;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;
using WelroLio.Core.Serialization;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Bridging
{
    [InjectedSingleton]
    public class BridgeFileLoader : IBridgeFileLoader
    {
        private readonly ICxf2PaletteConverter _cxfPaletteConverter;
        private readonly IAppFileUtility _appFileUtility;
        private readonly IFileUtility _fileUtility;
        private readonly Dictionary<string, Palette> _bridgePalettes;

        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Both log level flags are read once when the type loads, so later changes to the logger's
        /// level do not affect them.
        /// </summary>
        private static readonly bool IsLogErrorEnabled = Log.IsErrorEnabled;
        private static readonly bool IsLogInfoEnabled = Log.IsInfoEnabled;

        public BridgeFileLoader(ICxf2PaletteConverter cxfPaletteConverter, IAppFileUtility appFileUtility, IFileUtility fileUtility)
        {
            _cxfPaletteConverter = cxfPaletteConverter;
            _appFileUtility = appFileUtility;
            _fileUtility = fileUtility;
            _bridgePalettes = new Dictionary<string, Palette>();
        }

        public Palette GetBridgePalette(string name)
        {
            if (_bridgePalettes.ContainsKey(name))
                return _bridgePalettes[name];

            var file = _appFileUtility.GetFileInSpecialAppFolder(SpecialAppFolder.PresetBridgePalettes, name + ".cxf");

            if (!_fileUtility.FileExists(file))
            {
                if (IsLogErrorEnabled)
                    Log.ErrorFormat("Unable to load bridge palette [{0}] from [{1}].", name, file);

                return null;
            }

            if (IsLogInfoEnabled)
                Log.InfoFormat("Loading bridge palette [{0}] from [{1}] ...", name, file);

            // Only the first palette the converter reads is kept; First throws
            // InvalidOperationException if the file yields no palette at all.
            var bridgePalette = _cxfPaletteConverter.ReadFromFile(file, PaletteTypes.DefaultBridge).First();

            // Reaching this line means the name was not in the cache, so Add does not hit a
            // duplicate key here.
            _bridgePalettes.Add(name, bridgePalette);

            return bridgePalette;
        }
    }
}
