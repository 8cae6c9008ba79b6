/*
 * Adapts the palette item builder to the work-unit progress model that drives the importing
 * dialog. Configure loads the paths into the builder, and StartWork reads the builder's index and
 * total file count. Each ProcessNextWorkUnit advances the builder by one and updates the progress
 * message. The image properties expose the builder's most recent image palette for display.
 */
using System.Windows.Media;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.ItemObjects;
using WelroLio.Core.ItemObjectSupport;
using WelroLio.Core.TaskProcessing;
using WelroLio.Core.Utility;
using WelroLio.Properties;

namespace WelroLio.Core.ImportExport
{
    [InjectedSingleton]
    public class ItemImporter : BaseWorkUnitProgressModel, IItemImporter
    {
        /// <summary>
        /// Passed to DetermineStretch as the height limit for the preview image.
        /// </summary>
        const int MaxImageHeight = 100;

        readonly IPaletteItemBuilder _paletteItemBuilder;
        readonly IImageUtility _imageUtility;
        /// <summary>
        /// Counts processed files that produced a palette item. It is reset in StartWork and used
        /// to choose the final message.
        /// </summary>
        int _totalValidFilesFound;

        public ItemImporter(IPaletteItemBuilder paletteItemBuilder, IImageUtility imageUtility)
        {
            _paletteItemBuilder = paletteItemBuilder;
            _imageUtility = imageUtility;
        }

        public void Configure(string[] paths, PaletteTypes paletteType)
        {
            _paletteItemBuilder.Load(paths, paletteType);
        }

        public ContainerItem RootContainerItem { get { return _paletteItemBuilder.RootContainerItem; } }

        public ImageSource CurrentImportedImage
        {
            get
            {
                var item = _paletteItemBuilder.LastImagePaletteItem;
                return item?.Image;
            }
        }

        public Stretch CurrentImportedImageStretch
        {
            get
            {
                var item = _paletteItemBuilder.LastImagePaletteItem;
                if (item != null)
                    return _imageUtility.DetermineStretch(item.Image, MaxImageHeight);

                return Stretch.None;
            }
        }

        public int TotalValidFilesFound { get { return _totalValidFilesFound; } }

        public bool HasErrorsOrWarnings { get { return _paletteItemBuilder.HasErrorsOrWarnings; } }

        /// <summary>
        /// Configure must have been called first, since the index and total come from the builder's
        /// loaded state. With zero files the "no valid files" message shows straight away.
        /// </summary>
        public override void StartWork()
        {
            SetCurrentWorkUnitIndex(_paletteItemBuilder.CurrentIndex);
            SetTotalWorkUnits(_paletteItemBuilder.TotalNumberOfFiles);
            _totalValidFilesFound = 0;

            if (TotalWorkUnits == 0)
            {
                SetNoFilesFoundMessage();
            }
            else
            {
                SetWorkMessage(Resources.ItemImporter_Finding_all_files_to_import____);
            }
        }

        /// <summary>
        /// Returns false once the builder has nothing left. At that point an error or warning
        /// message takes precedence over the "no valid files" message, and neither is shown when at
        /// least one valid file was imported without problems.
        /// </summary>
        public override bool ProcessNextWorkUnit()
        {
            var found = _paletteItemBuilder.ProcessNext();
            if (found)
            {
                SetCurrentWorkUnitIndex(_paletteItemBuilder.CurrentIndex);
                var paletteItem = _paletteItemBuilder.LastPaletteItem;
                if (paletteItem != null)
                {
                    _totalValidFilesFound++;
                    SetWorkMessage(string.Format(Resources.ItemImporter_Importing_file__0_____, paletteItem.Name));
                }
            }
            else if (HasErrorsOrWarnings)
            {
                SetWorkMessage(_paletteItemBuilder.BuildErrorAndWarningMessage());
            }
            else if (_totalValidFilesFound == 0)
            {
                SetNoFilesFoundMessage();
            }

            return found;
        }

        void SetNoFilesFoundMessage()
        {
            SetWorkMessage(Resources.ItemImporter_Found_no_valid_files_to_import_);
        }
    }
}
