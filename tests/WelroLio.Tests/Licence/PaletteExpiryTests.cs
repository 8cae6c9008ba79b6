using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Events;
using WelroLio.Core.Models;
using WelroLio.Core.Utility;
using Xunit;

namespace WelroLio.Tests.Licence
{
    public class PaletteExpiryTests
    {
        [Fact]
        public void AnExpirationPastTheClockIsExpiredAndOneAheadIsNot()
        {
            var model = CreateModel(new PaletteListModel(new EventAggregatorWrapper(new EventAggregatorImplementation())));

            // Palette itself holds WPF images, which Mono cannot load: a palette's Expired status follows this decision.
            Assert.True(model.IsExpired(DateTime.UtcNow.AddMinutes(-1)));
            Assert.False(model.IsExpired(DateTime.UtcNow.AddMinutes(10)));
        }

        [Fact]
        public void TheStartUpLoadOfThePaletteListRunsTheCheckOfAllPalettesInTheBackground()
        {
            using (var files = new TempAppFileUtility())
            {
                var logger = new LogWrapper(new ConsoleLogImplementation());
                var events = new EventAggregatorWrapper(new EventAggregatorImplementation());
                var paletteList = new PaletteListModel(events);
                var model = CreateModel(paletteList);
                // The check clears an abort request left from before when it starts: that shows it ran (Mono cannot
                // load a palette to put in the list).
                model.IsAllPalettesCheckAbortRequested = true;
                var loader = new PaletteListModelLoader(paletteList, new DelegateHelper(logger), null, LogWrapper.CreateLogWrapper(), model,
                    events, OptionsAndUpdateCheckTests.CreateOptions(files), new FolderGroups(files.Root), new FileUtility());

                loader.LoadPalettes();

                var waited = Stopwatch.StartNew();
                while (model.IsAllPalettesCheckAbortRequested && waited.Elapsed < TimeSpan.FromSeconds(10))
                {
                    Thread.Sleep(20);
                }
                Assert.True(paletteList.AllInitialPalettesLoaded);
                Assert.False(model.IsAllPalettesCheckAbortRequested);
            }
        }

        private static PaletteExpirationModel CreateModel(IPaletteListModel paletteList)
        {
            var events = new EventAggregatorWrapper(new EventAggregatorImplementation());
            var logger = new LogWrapper(new ConsoleLogImplementation());
            var quitTracker = new AppQuitRequestTracker(new DelegateHelper(logger), events, null, logger);
            return new PaletteExpirationModel(paletteList, logger, events, new DateConverter1970(), quitTracker, new DateTimeUtility());
        }

        /// <summary>Every palette group reads the one (empty) folder.</summary>
        private sealed class FolderGroups : IPaletteGroupModel
        {
            private readonly PaletteGroup _group;

            public FolderGroups(string folder)
            {
                _group = new PaletteGroup { SourceDirPath = folder };
            }

            public IList<PaletteGroup> Groups => new[] { _group };
            public PaletteGroup MasterStandardGroup => _group;
            public PaletteGroup DownloadedGroup => _group;
            public PaletteGroup DependentStandardGroup => _group;
            public PaletteGroup BridgedGroup => _group;
            public PaletteGroup UserGroup => _group;
            public PaletteGroup GetGroupByStartOfPath(string filePath) => null;
            public void GetPalettePathFromObjectId(string objectId, out PaletteGroup paletteGroup, out string filePath) => throw new NotSupportedException();
            public bool CanGoToNextOrPrevious => false;
            public IPalette GetPaletteBefore(IPalette palette) => null;
            public IPalette GetPaletteAfter(IPalette palette) => null;
            public string GetFolderPathForPaletteType(PaletteOrigins paletteOrigin, PaletteTypes paletteType) => null;
        }
    }
}
