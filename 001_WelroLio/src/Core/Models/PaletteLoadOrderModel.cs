/*
 * Finds the load order reader/writer for a palette origin and type. It uses it either to read the
 * palette order dictionary or to report the path of the order file. The lookup tries a key
 * combining origin and type first, then the origin alone.
 */
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;

namespace WelroLio.Core.Models
{
    [InjectedSingleton]
    public class PaletteLoadOrderModel : IPaletteLoadOrderModel
    {
        #region Fields and Constructors

        private readonly Dictionary<string, IPaletteLoadOrderReaderWriter> _loadOrderReaderWriters;

        public PaletteLoadOrderModel()
        {
            _loadOrderReaderWriters = new Dictionary<string, IPaletteLoadOrderReaderWriter>();
        }

        private IPaletteLoadOrderReaderWriter GetReaderWriter(PaletteOrigins paletteOrigin, PaletteTypes paletteType)
        {
            // The key joins the enum names with an underscore, for example "<origin>_System". A
            // type-specific entry therefore takes precedence over the origin-only entry.
            var key = paletteOrigin + "_" + paletteType;
            IPaletteLoadOrderReaderWriter readerWriter;
            if (_loadOrderReaderWriters.TryGetValue(key, out readerWriter))
                return readerWriter;
            key = paletteOrigin.ToString();
            // If neither key is present, the Dictionary indexer throws KeyNotFoundException.
            return _loadOrderReaderWriters[key];
        }

        #endregion

        #region Methods

        public IDictionary<string, IList<string>> ReadPaletteOrderDictionaryFile(PaletteOrigins paletteOrigin, PaletteTypes paletteType)
        {
            var readerWriter = GetReaderWriter(paletteOrigin, paletteType);
            return readerWriter.ReadPaletteOrderDictionaryFile();
        }

        public string GetLoadOrderFilePath(PaletteOrigins paletteOrigin, PaletteTypes paletteType)
        {
            var readerWriter = GetReaderWriter(paletteOrigin, paletteType);
            return readerWriter.LoadOrderFilePath;
        }

        #endregion

    }
}
