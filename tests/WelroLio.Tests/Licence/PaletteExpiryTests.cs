/*
 * Builds a PaletteExpirationModel with working collaborators (event aggregator, console logger,
 * 1970-based date converter, quit tracker) and checks IsExpired against the current UTC clock. One
 * expiration lies a minute in the past, the other ten minutes ahead.
 */
using System;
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
            var events = new EventAggregatorWrapper(new EventAggregatorImplementation());
            var logger = new LogWrapper(new ConsoleLogImplementation());
            var paletteList = new PaletteListModel(events);
            var dateConverter = new DateConverter1970();
            var quitTracker = new AppQuitRequestTracker(new DelegateHelper(logger), events, null, logger);
            var model = new PaletteExpirationModel(paletteList, logger, events, dateConverter, quitTracker, new DateTimeUtility());

            // Palette itself holds WPF images, which Mono cannot load: a palette's Expired status follows this decision.
            Assert.True(model.IsExpired(DateTime.UtcNow.AddMinutes(-1)));
            // Ten minutes ahead leaves room for the clock to advance while the test runs without
            // turning this date into a past one.
            Assert.False(model.IsExpired(DateTime.UtcNow.AddMinutes(10)));
        }
    }
}
