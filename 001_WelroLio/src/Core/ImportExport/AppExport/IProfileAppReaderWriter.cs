/*
 * Saves and loads profile app lists. An omitted filePath is null, so the implementation picks the
 * location.
 */
using WelroLio.Core.ItemObjects;
using System.Collections.Generic;

namespace WelroLio.Core.ImportExport.AppExport
{
    public interface IProfileAppReaderWriter
    {
        void WriteProfileApps(IList<IProfileApp> profileApps, string filePath = null);
        IList<IProfileApp> ReadProfileApps(string filePath = null);
    }
}
