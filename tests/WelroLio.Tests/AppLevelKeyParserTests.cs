/*
 * Checks that AppLevelKeyParser cuts each "Name (identifier)" key down to its bare name, while the
 * suite key string stays whole as given.
 */
using WelroLio.Core.Config;
using Xunit;

namespace WelroLio.Tests
{
    public class AppLevelKeyParserTests
    {
        [Fact]
        public void ParseSplitsSuiteAndAppKeysIntoNamesAndGuids()
        {
            var key = new AppLevelKeyParser().Parse("Suite (11111111-2222)", "Basic (33333333-4444)");

            Assert.Equal("Suite", key.AppSuiteLevelName);
            Assert.Equal("Basic", key.AppLevelName);
            Assert.Equal("Suite (11111111-2222)", key.AppSuiteLevelKeyString);
        }
    }
}
