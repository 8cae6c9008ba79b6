/*
 * Tests how BridgeUtility.FindBridgeItem finds the item a saved bridge link points to, and how
 * BridgeColorInfoAutoProvider reports a bridge colour. Profile links are matched by file name and
 * location. Palette links are matched by object id and then by name, and a palette lookup skips a
 * profile of the same name. A small conditions class gives the provider a bridge-to item whose
 * file is missing.
 */
using System.Collections.Generic;
using System.ComponentModel;
using WelroLio.Core.Bridging;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Interop;
using WelroLio.Core.StateTrackers;
using Xunit;

namespace WelroLio.Tests.Bridging
{
    public class BridgeLinkTests
    {
        /// <summary>
        /// Only the name and path vary between test profiles; the other fields are fixed CMYK
        /// values.
        /// </summary>
        private static ProfileRecord Profile(string name, string path)
        {
            return new ProfileRecord(name, path, "2020-01-01", "prtr", XRColorSpace.Cmyk, "CMYK", System.DateTime.MinValue);
        }

        [Fact]
        public void ASavedProfileLinkFindsTheProfileByItsFileInTheSystemFolder()
        {
            var coated = Profile("Coated Press", "/profiles/coated.icc");
            var other = Profile("Coated Press", "/profiles/other.icc");
            // The none item and a profile with the same name but another file come before the
            // coated profile, so only the file name can pick it out.
            var items = new List<INamedBridgeItem> { BridgeToItemListManager.NoneBridgeToItem, other, coated };
            // All five collaborators are null, and these lookups still complete.
            var utility = new BridgeUtility(null, null, null, null, null);

            // The profile was renamed since the link was saved; its file still names it.
            Assert.Same(coated, utility.FindBridgeItem(items, "Old Name", null, ItemFileLocations.System, "coated.icc", BridgeToModes.Profile));
            // A file of the application folder is not the system profile of the same name.
            Assert.Null(utility.FindBridgeItem(items, "Coated Press", null, ItemFileLocations.Application, "coated.icc", BridgeToModes.Profile));
        }

        [Fact]
        public void ASavedPaletteLinkFindsItsItemByObjectIdBeforeName()
        {
            var renamed = new GenericNamedBridgeItem(BridgeToModes.Palette) { Name = "Renamed" };
            var sameName = new GenericNamedBridgeItem(BridgeToModes.Palette) { Name = "Blues" };
            var profileOfSameName = Profile("Blues", "/profiles/blues.icc");
            var items = new List<INamedBridgeItem> { profileOfSameName, sameName, renamed };
            var utility = new BridgeUtility(null, null, null, null, null);

            // The object id wins over the name: "Blues" is passed, yet the item renamed to
            // "Renamed" is returned. With the stale id "gone", the lookup falls back to the name
            // and skips the profile called "Blues" that is listed first. A name that matches
            // nothing gives null.
            Assert.Same(renamed, utility.FindBridgeItem(items, "Blues", renamed.ObjectId, ItemFileLocations.NotSet, null, BridgeToModes.Palette));
            Assert.Same(sameName, utility.FindBridgeItem(items, "Blues", "gone", ItemFileLocations.NotSet, null, BridgeToModes.Palette));
            Assert.Null(utility.FindBridgeItem(items, "Greens", "gone", ItemFileLocations.NotSet, null, BridgeToModes.Palette));
        }

        [Fact]
        public void AFixedBridgeColourIsShownUntilRemovedAndAMissingBridgeToItemBridgesNothing()
        {
            var conditions = new Conditions
            {
                BridgeToItem = new GenericNamedBridgeItem(BridgeToModes.Profile) { Name = "Coated Press" },
                BridgeToItemStatus = ItemFileStatuses.Missing
            };
            var color = new Color { Name = "Coral", ColorConditions = conditions };
            var provider = new BridgeColorInfoAutoProvider(color, new BridgeColorInfoKeyProvider(), new BridgeUtility(null, null, null, null, null));

            // With the bridge-to item's file missing, the provider has nothing available to show.
            Assert.False(provider.IsCurrentAvailable);
            Assert.Null(provider.Current);

            var bridgeToColor = new Color { Name = "Coral 2" };
            // Fixed values override that state: they become current under FixedCurrentInfoKey
            // until RemoveFixedValues takes them away, and then Current is null again.
            provider.SetCurrentToFixedValues(bridgeToColor, "Bridge to:", "Coral 2 (Corals)", false);
            Assert.True(provider.IsCurrentAvailable);
            Assert.Equal(BridgeColorInfoAutoProvider.FixedCurrentInfoKey, provider.CurrentKey);
            Assert.Same(bridgeToColor, provider.Current.BridgedColor);

            provider.RemoveFixedValues();
            Assert.Null(provider.Current);
        }

        private class Conditions : NamedIdentifiedObjectBase, IBridgedColorConditionsProvider
        {
            public INamedBridgeItem BridgeToItem { get; set; }
            public bool HasBridgeToItem => BridgeToItem != null;
            public ItemFileStatuses BridgeToItemStatus { get; set; }
            public bool IsOriginalColorDisplayAllowed => true;
            public DeltaETolerance SelectedTolerance { get; set; }
            public IlluminantColor SelectedIlluminant { get; set; }
            /// <summary>
            /// The accessors are empty, so handlers are dropped and the provider hears of no
            /// change.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }
        }
    }
}
