/*
 * Saves and loads delta E tolerance lists as XML files through the serializer wrapper. Writing
 * copies the interface list into a concrete list inside a DeltaEToleranceList, and reading unwraps
 * that object and converts its list back to the interface type. Both directions fall back to a
 * fixed file name under the per-user app data folder when no path is passed, so a write and a
 * later read without paths use the same file.
 */
namespace WelroLio.Core.ImportExport.AppExport
{
    using System.Collections.Generic;

    using WelroLio.Core.ColorObjects;
    using WelroLio.Core.Config;
    using WelroLio.Core.Utility;

    /// <summary>
    /// Reader and writer for writing and reading deltaE tolerance lists to and from disk
    /// </summary>
    [InjectedSingleton]
    internal class DeltaEToleranceReaderWriter : IDeltaEToleranceReaderWriter
    {
        private readonly IXmlSerializerWrapper<DeltaEToleranceList> _xmlSerializer;
        private readonly IFileUtility _fileUtility;
        private readonly IAppFileUtility _appFileUtility;

        public DeltaEToleranceReaderWriter(IXmlSerializerWrapper<DeltaEToleranceList> xmlSerializer, IFileUtility fileUtility, IAppFileUtility appFileUtility)
        {
            _xmlSerializer = xmlSerializer;
            _fileUtility = fileUtility;
            _appFileUtility = appFileUtility;
        }
        
        public void WriteDeltaETolerances(IList<IDeltaETolerance> tolerances, string filePath = null)
        {
            var deltaEToleranceList = new DeltaEToleranceList
            {
                DeltaETolerances = ListExtensions.DowncastToList<IDeltaETolerance, DeltaETolerance>(tolerances)
            };

            // Only null selects the default file from GetFilePath; any other value is used as
            // given.
            filePath = filePath ?? GetFilePath();
            _xmlSerializer.WriteToFile(filePath, deltaEToleranceList);
        }

        private string GetFilePath()
        {
            return _fileUtility.CombinePath(_appFileUtility.GetSpecialAppFolder(SpecialAppFolder.AppDataRootUser), "delta_e_tolerances.xml");
        }

        public IList<IDeltaETolerance> ReadTolerances(string filePath = null)
        {
            filePath = filePath ?? GetFilePath();

            var deltaETolerances = _xmlSerializer.ReadFromFile(filePath);
            // A null result from the wrapper is returned as null, not as an empty list, so callers
            // must check for it before using the list.
            if (deltaETolerances == null)
            {
                return null;
            }

            return ListExtensions.UpcastList<DeltaETolerance, IDeltaETolerance>(deltaETolerances.DeltaETolerances);
        }
    }
}
