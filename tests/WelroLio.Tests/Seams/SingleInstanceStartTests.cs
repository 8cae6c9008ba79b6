using WelroLio.Core.Utility;
using Xunit;

namespace WelroLio.Tests.Seams
{
    /// <summary>
    /// The program's start asks IProcessUtility.IsAnotherInstanceRunning and shuts down when it is true,
    /// leaving the files it was given to the instance already running.
    /// </summary>
    public class SingleInstanceStartTests
    {
        [Fact]
        public void FirstStartRunsAndALaterStartFindsItRunning()
        {
            var firstStart = new ProcessUtility(new ConsoleLogImplementation());
            var secondStart = new ProcessUtility(new ConsoleLogImplementation());

            Assert.False(firstStart.IsAnotherInstanceRunning());
            Assert.True(secondStart.IsAnotherInstanceRunning());
            // The first instance keeps its answer: it is the one that runs.
            Assert.False(firstStart.IsAnotherInstanceRunning());
        }
    }
}
