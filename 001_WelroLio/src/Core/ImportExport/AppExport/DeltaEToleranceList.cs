/*
 * Wraps the tolerance list in one root object that the reader-writer serializes to and from XML.
 */
namespace WelroLio.Core.ImportExport.AppExport
{
    using System.Collections.Generic;

    using WelroLio.Core.ColorObjects;

    /// <summary>
    /// List of DeltaETolerances
    /// </summary>
    public class DeltaEToleranceList
    {
        public List<DeltaETolerance> DeltaETolerances { get; set; }
    }
}
