/*
 * Checks the login prompt text against a 100-character limit. The realm is shortened before the
 * server name, and a format string that is already too long on its own is rejected.
 */
using System;
using WelroLio.Core.Utility;
using WelroLio.UI.Core;
using Xunit;

namespace WelroLio.Tests.UI
{
    public class CredentialsPromptTests
    {
        private static CredentialsDialogShower NewShower()
        {
            return new CredentialsDialogShower(new LogWrapper(new ConsoleLogImplementation()));
        }

        [Fact]
        public void ALongLoginPromptLosesTheEndOfTheRealmFirstThenOfTheServerToFitTheWindowsLimit()
        {
            var shower = NewShower();
            var server = new string('s', 60);
            var realm = new string('r', 60);

            // Filled in full this would be 10 + 60 + 2 + 60 + 1 = 133 characters, so 33 realm
            // characters go and 27 remain.
            var withRealm = shower.FormatMessage("Log in to {0} ({1})", server, realm);
            // Even with the realm emptied, 10 + 120 + 3 = 133, so the server is cut to 87
            // characters.
            var withoutRealm = shower.FormatMessage("Log in to {0} ({1})", new string('s', 120), realm);

            Assert.Equal(100, withRealm.Length);
            Assert.StartsWith("Log in to " + server + " (rrr", withRealm);
            Assert.Equal(100, withoutRealm.Length);
            Assert.EndsWith("s ()", withoutRealm);
        }

        [Fact]
        public void APromptWhoseTextAloneExceedsTheLimitIsRefused()
        {
            // The 101 characters of fixed text exceed 100 before any argument is added.
            Assert.Throws<ArgumentException>(() => NewShower().FormatMessage(new string('x', 101) + " {0}", "server"));
        }
    }
}
