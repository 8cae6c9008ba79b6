/*
 * Wraps a list of Workflow objects in one settable property.
 */
using System.Collections.Generic;

namespace WelroLio.Core.ImportExport.AppExport
{
    public class WorkflowList
    {
        public List<Workflow> Workflows { get; set; }
    }
}
