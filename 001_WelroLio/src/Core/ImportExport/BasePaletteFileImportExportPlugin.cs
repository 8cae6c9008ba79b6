/*
 * Base for plugins that import and export palette files, leaving the file options and the import
 * and export methods abstract. It builds a debug name from the options' unique ids and supplies
 * defaults for optional features. Color data and color file data loading are reported as
 * unsupported and throw NotSupportedException, and cleanup does nothing.
 */
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.ImportExport
{
    using System.Collections.Generic;
    using System.Linq;

    public abstract class BasePaletteFileImportExportPlugin : IPaletteFileImportExportPlugin
    {
        private string _debugName;

        #region IPaletteFileImportExportPlugin Members

        public abstract IList<FileImportExportOption> SupportedFileOptions { get; protected set; }

        public abstract IList<IPalette> ImportPaletteFile(string filePath, PaletteOrigins defaultPaletteOrigin,
                                                          PaletteTypes defaultPaletteType, 
                                                          ColorLoadMode colorLoadMode = ColorLoadMode.SolidsAndTints);

        public abstract bool ExportPaletteFile(IPalette palette, string filePath, IPaletteExportSettings exportSettings);

        #endregion

        #region Object Members

        public string DebugName
        {
            // Computed on first access and cached, so later changes to SupportedFileOptions are
            // not reflected. Two options with ids "a" and "b" give "a, b".
            get { return _debugName ?? (_debugName = string.Join(", ", SupportedFileOptions.Select(x => x.UniqueId))); }
        }

        public override string ToString()
        {
            return DebugName;
        }

        #endregion

        #region IPaletteFileImporter Members

        public virtual bool SupportsLoadingColorData
        {
            get { return false; }
        }

        public virtual bool SupportsLoadingColorFileData
        {
            get { return false; }
        }

        /// <summary>
        /// Pairs with SupportsLoadingColorData returning false. A plugin that reports support must
        /// override this method, or callers get NotSupportedException.
        /// </summary>
        public virtual bool LoadColorData(IPalette palette, bool shouldLoadTintColors)
        {
            // Not supported by default.
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Pairs with SupportsLoadingColorFileData returning false, in the same way as
        /// LoadColorData.
        /// </summary>
        public virtual bool LoadColorFileData(IPalette palette)
        {
            // Not supported by default.
            throw new System.NotSupportedException();
        }

        public virtual void CleanUpWorkingFiles()
        {
            // By default we don't do anything, so it's not necessary to override this in any plug-in.
        }

        #endregion
    }
}
