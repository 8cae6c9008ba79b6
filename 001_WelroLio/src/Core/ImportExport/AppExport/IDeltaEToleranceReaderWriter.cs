/*
 * Saves and loads delta-E tolerance lists. Leaving filePath at its null default leaves the file
 * location to the implementation.
 */
using WelroLio.Core.ColorObjects;
using System.Collections.Generic;

namespace WelroLio.Core.ImportExport.AppExport
{
    public interface IDeltaEToleranceReaderWriter
    {
        void WriteDeltaETolerances(IList<IDeltaETolerance> tolerances, string filePath = null);
        IList<IDeltaETolerance> ReadTolerances(string filePath = null);
    }
}
