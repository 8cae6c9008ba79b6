/*
 * Makes a user-created bridge palette from a copy of an existing one. It loads the source's solid
 * and tint colours, clones the source under a lock, and brings over colour file data loaded after
 * the clone. It then gives the copy a fresh identity and metadata and renders its PDF cover.
 * Loading goes through the file importer, and dates come from the injected date utility.
 */
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;
using WelroLio.Core.Utility;


namespace WelroLio.Core.Bridging
{
    [InjectedSingleton]
    public class BridgePaletteGenerator : IBridgePaletteGenerator
    {
        private readonly IPaletteCoverGenerator _paletteCoverGenerator;
        private readonly IDateTimeUtility _dateTimeUtility;
        private readonly IFileImporterExporter _fileImporterExporter;

        public BridgePaletteGenerator(IPaletteCoverGenerator paletteCoverGenerator, 
            IDateTimeUtility dateTimeUtility, IFileImporterExporter fileImporterExporter)
        {
            _paletteCoverGenerator = paletteCoverGenerator;
            _dateTimeUtility = dateTimeUtility;
            _fileImporterExporter = fileImporterExporter;
        }

        public IPalette CreateBridgePalette(IPalette palette)
        {
            // Loaded before cloning so that the copy carries the solids and tints.
            CheckRequiredTintDataIsLoaded(palette);

            IPalette bridgePalette;
            // Only the clone itself runs under the lock on the source palette; the loads before
            // and after it do not.
            lock (palette)
                bridgePalette = palette.Clone();

            // Runs after the clone, so any data it loads has to be copied onto the copy
            // explicitly.
            CheckForRequiredColorFileData(palette, bridgePalette);
            UpdateObjectIds(palette, bridgePalette);
            bridgePalette.PaletteOrigin = PaletteOrigins.UserCreated;
            bridgePalette.PaletteType = PaletteTypes.GeneratedBridge;
            bridgePalette.CreatedDate = _dateTimeUtility.Now;
            bridgePalette.ModifiedDate = _dateTimeUtility.Now;
            bridgePalette.IsMasterStandard = false;

            // Rendered once the copy's identity, type and dates are set.
            _paletteCoverGenerator.GenerateAndSetPdfCover(bridgePalette, null);

            // We just created it. No need to keep track of its location yet.
            bridgePalette.LocalDataFilePath = null;

            return bridgePalette;
        }

        private static void UpdateObjectIds(IPalette palette, IPalette bridgePalette)
        {
            // Each colour's OriginalPaletteObjectId is set to the source palette's ObjectId, not
            // to the new id generated for the copy.
            bridgePalette.GenerateObjectId();

            // Attach every color to the right "parent" objectID (the new palette).
            foreach (var color in bridgePalette.Colors)
                color.OriginalPaletteObjectId = palette.ObjectId;
        }

        private void CheckRequiredTintDataIsLoaded(IPalette palette)
        {
            // Any status other than CompletedSolidsAndTints triggers a load with the flag set to
            // true.
            if (palette.ColorsLoadedStatus == ColorLoadOperationStatuses.CompletedSolidsAndTints)
                return;

            _fileImporterExporter.LoadColorData(palette, true);
        }

        private void CheckForRequiredColorFileData(IPalette palette, IPalette bridgePalette)
        {
            // If the source had already finished loading, nothing is copied onto the bridge
            // palette here.
            if (palette.ColorFileDataLoadStatus == OperationStatuses.Completed)
                return;

            _fileImporterExporter.LoadColorFileData(palette);

            bridgePalette.SetColorFileData(palette.ColorFileData, palette.ColorFileDataFormat);
            bridgePalette.ColorFileDataLoadStatus = palette.ColorFileDataLoadStatus;
        }
    }
}
