using System.Collections.Generic;
using WelroLio.Core.ImportExport.AppExport;
using WelroLio.Core.Utility;
using Xunit;

namespace WelroLio.Tests.ImportExport
{
    /// <summary>
    /// The shared workflow list over a stored workflow file.
    /// </summary>
    public class WorkflowListModelTests
    {
        private class StoredWorkflows : IWorkflowReaderWriter
        {
            public List<Workflow> Saved = new List<Workflow> { new Workflow { Name = "Print" } };

            public void WriteWorkflows(List<Workflow> workflows, string filePath = null)
            {
                Saved = workflows;
            }

            public List<Workflow> ReadWorkflows(string filePath = null)
            {
                return new List<Workflow>(Saved);
            }
        }

        [Fact]
        public void SavingBeforeAnyReadKeepsTheStoredWorkflows()
        {
            var stored = new StoredWorkflows();
            var model = new WorkflowListModel(new DelegateHelper(LogWrapper.CreateLogWrapper()), stored);

            model.WriteWorkflows();

            Assert.Equal("Print", Assert.Single(stored.Saved).Name);
        }
    }
}
