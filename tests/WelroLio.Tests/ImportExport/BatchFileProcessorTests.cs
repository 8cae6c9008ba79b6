using WelroLio.Core.ImportExport;
using WelroLio.Core.Utility;
using Xunit;

namespace WelroLio.Tests.ImportExport
{
    /// <summary>
    /// A queue of batch operations run by the batch file processor.
    /// </summary>
    public class BatchFileProcessorTests
    {
        [Fact]
        public void CustomOperationRuns()
        {
            var processor = new BatchFileProcessor(new FileUtility(), null, null, LogWrapper.CreateLogWrapper());
            var queue = new BatchFileOperationQueue();
            var ran = false;
            queue.AddCustom(() => ran = true);

            Assert.True(processor.DoBatchOperations(queue));
            Assert.True(ran);
        }
    }
}
