/*
 * Builds the action an activity item runs when its completed entry is launched: either open
 * Explorer at a file path, or select a palette in the primary context's selection model. A
 * subscription to palette load-status events sets one flag that every palette action reads. While
 * the selected palette's colors are not at least partially loaded, palette actions do nothing.
 * Each action captures its path or palette when it is set, but re-checks its conditions only when
 * it runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Events;
using WelroLio.Core.Models;
using WelroLio.Core.Utility;
using WelroLio.UI.Core;
using WelroLio.UI.Models;
using WelroLio.Properties;

namespace WelroLio.UI.Views
{
    [InjectedSingleton]
    public class ActivityItemActionGenerator : IActivityItemActionGenerator
    {
        private readonly IFileUtility _fileUtility;
        private readonly IProcessUtility _processUtility;
        private readonly IPaletteListModel _paletteListModel;
        private readonly IDialogShower _dialogShower;
        private readonly ILogger _logger;

        private readonly IPaletteSelectionModel _paletteSelectionModel;

        /// <summary>
        /// Starts true so palette actions work before any load-status event arrives; only
        /// OnPaletteColorsLoadStatusChanged changes it afterwards.
        /// </summary>
        private bool _isSelectingPaletteFromActivityItemAllowed = true;

        public ActivityItemActionGenerator(IFileUtility fileUtility, IProcessUtility processUtility, IPaletteListModel paletteListModel, IModelContextListModel modelContextListModel, IEventAggregatorWrapper eventAggregator, IDialogShower dialogShower, ILogger logger)
        {
            _fileUtility = fileUtility;
            _processUtility = processUtility;
            _paletteListModel = paletteListModel;
            _dialogShower = dialogShower;
            _logger = logger;
            // The selection model is read once here, so a later change of which context is primary
            // is not followed by these actions.
            _paletteSelectionModel = modelContextListModel.PrimaryContext.PaletteSelectionModel;
            RegisterListeners(eventAggregator);
        }

        private void RegisterListeners(IEventAggregatorWrapper eventAggregator)
        {
            eventAggregator.Subscribe<PaletteColorsLoadStatusChangedEventPayload>(OnPaletteColorsLoadStatusChanged);
        }

        private void OnPaletteColorsLoadStatusChanged(PaletteColorsLoadStatusChangedEventPayload e)
        {
            var palette = e.Palette;
            // Events for any palette other than the currently selected one are ignored, so only
            // the selected palette's loading controls the flag.
            if (palette == null || palette != _paletteSelectionModel.SelectedPalette) return;
            var wasAllowed = _isSelectingPaletteFromActivityItemAllowed;
            _isSelectingPaletteFromActivityItemAllowed = palette.AreColorsAtLeastPartiallyLoaded;
            // Logs only on a transition, for example true to false when a newly selected palette
            // reports its colors are not yet loaded.
            if (wasAllowed != _isSelectingPaletteFromActivityItemAllowed)
            {
                _logger.DebugFormat("Allowing selection from activity item changed to {0} based on status change of [{1}] to {2}", _isSelectingPaletteFromActivityItemAllowed, palette, palette.ColorFileDataLoadStatus);
            }
        }

        public void SetLaunchActionToShowPath(IActivityItem activityItem, IList<string> paths)
        {
            // With an empty list, no action or description is set at all; otherwise only the first
            // path is used, so ["a.txt", "b.txt"] opens a.txt.
            if (paths.Count == 0) return;
            var path = paths[0];
            activityItem.CompletedActivityLaunchAction = () =>
                                                             {
                                                                 // Existence is checked when the action runs, not
                                                                 // when it is set, so a file removed in between is
                                                                 // skipped without any message.
                                                                 if (_fileUtility.FileExists(path))
                                                                 {
                                                                     _processUtility.LaunchExplorerToFilePath(path);
                                                                 }
                                                             };
            activityItem.CompletedActivityLaunchActionDescription = Resources.ActivityItemActionGenerator_LaunchPathDescription;
        }

        public void SetLaunchActionToSelectPalette(IActivityItem activityItem, IPalette palette)
        {
            activityItem.CompletedActivityLaunchAction = () =>
                                                             {
                                                                 // Returning here leaves the action and description
                                                                 // in place, so the user can launch again once the
                                                                 // colors have loaded.
                                                                 if (!_isSelectingPaletteFromActivityItemAllowed) return;
                                                                 if (_paletteListModel.ContainsPalette(palette))
                                                                 {
                                                                     _paletteSelectionModel.SelectedPalette = palette;
                                                                 }
                                                                 else
                                                                 {
                                                                     // When the palette is no longer listed, the action
                                                                     // and description are cleared after the error, so
                                                                     // the item cannot trigger this error again.
                                                                     _dialogShower.ShowErrorDialog(Resources.ActivityItemActionGenerator_CannotLaunchPaletteError);
                                                                     activityItem.CompletedActivityLaunchAction = null;
                                                                     activityItem.CompletedActivityLaunchActionDescription = null;
                                                                     
                                                                 }
                                                             };
            // Generated bridge palettes are described by NameWithBridgeToItem; every other palette
            // type uses Name.
            string paletteName = palette.PaletteType == PaletteTypes.GeneratedBridge ? palette.NameWithBridgeToItem : palette.Name;
            activityItem.CompletedActivityLaunchActionDescription = string.Format(Resources.ActivityItemActionGenerator_LaunchSelectedPaletteDescription, paletteName);
        }
    }
}
