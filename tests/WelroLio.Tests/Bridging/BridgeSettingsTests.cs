/*
 * Tests that option changes raise the property names their watchers listen for and survive a
 * reload. Also tests that the delta E tolerance tracker builds its default tolerance from an
 * IDeltaEDefaultsProvider. Options come from OptionsAndUpdateCheckTests.CreateOptions over a
 * temporary file set.
 */
using System;
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;
using WelroLio.Core.StateTrackers;
using WelroLio.Core.Synchronization;
using WelroLio.Core.Utility;
using WelroLio.Tests.Licence;
using WelroLio.UI.Core;
using Xunit;

namespace WelroLio.Tests.Bridging
{
    public class BridgeSettingsTests
    {
        [Fact]
        public void TheAutoBridgeToItemAndTheSyncLocationsAreAnnouncedUnderTheNamesTheirWatchersListenFor()
        {
            using (var files = new TempAppFileUtility())
            {
                var options = OptionsAndUpdateCheckTests.CreateOptions(files);
                var changed = new List<string>();
                options.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

                options.AutoBridgeToItemName = "Corals";
                options.SyncLocations.Add(new SyncLocation(files.Root, ".cxf", FileImportExportTypes.NotSet));
                options.Save();

                // Each change raises one notification, in the order made, and Save raises none.
                // The second CreateOptions over the same files reads the saved name back.
                Assert.Equal(new[] { "AutoBridgeToItemName", "SyncLocations" }, changed);
                Assert.Equal("Corals", OptionsAndUpdateCheckTests.CreateOptions(files).AutoBridgeToItemName);
            }
        }

        [Fact]
        public void TheDefaultToleranceIsTheSystemToleranceOfTheAppLevelCalculationAndThreshold()
        {
            // The Defaults below give CMC with thresholds 2.5 and 3.5, and the selected tolerance
            // starts as the default built from them. NotSet has no default and throws
            // InvalidOperationException.
            var tracker = new DeltaEToleranceTracker(new Notifier(), new Defaults(), null);

            Assert.Equal(4, tracker.Tolerances.Count);
            Assert.Same(tracker.DefaultTolerance, tracker.SelectedTolerance);
            Assert.Equal(DeltaECalculations.CMC, tracker.SelectedTolerance.DeltaECalculation);
            Assert.Equal(2.5, tracker.SelectedTolerance.DisplayGamutThreshold);
            Assert.Equal(3.5, tracker.SelectedTolerance.BridgeGamutThreshold);
            Assert.True(tracker.GetDefaultTolerance(DeltaECalculations.CIE2000).IsSystemTolerance);
            Assert.Throws<InvalidOperationException>(() => tracker.GetDefaultTolerance(DeltaECalculations.NotSet));
        }

        internal class Defaults : IDeltaEDefaultsProvider
        {
            public DeltaECalculations DefaultDeltaECalculation => DeltaECalculations.CMC;
            public double DefaultDeltaEDisplayGamutThreshold => 2.5;
            public double DefaultDeltaEBridgeGamutThreshold => 3.5;
        }

        /// <summary>
        /// Does nothing when the tracker reports a colour change.
        /// </summary>
        internal class Notifier : IGlobalColorNotifier
        {
            public void NotifyColorChanged()
            {
            }
        }
    }
}
