/*
 * Writes and reads profile app lists as XML. On write, the interface list is converted to concrete
 * ProfileApp items in a ProfileAppList that the serializer wrapper stores. On read, that wrapper
 * object is loaded and its list is converted back to the interface type. When no path is given,
 * both methods use profile_apps.xml in the per-user app data folder.
 */
namespace WelroLio.Core.ImportExport.AppExport
{
    using System.Collections.Generic;

    using WelroLio.Core.Config;
    using WelroLio.Core.ItemObjects;
    using WelroLio.Core.Utility;

    /// <summary>
    /// Reader and writer for writing and reading ProfileApp files to and from disk
    /// </summary>
    [InjectedSingleton]
    internal class ProfileAppReaderWriter : IProfileAppReaderWriter
    {
        private readonly IXmlSerializerWrapper<ProfileAppList> _xmlSerializer;
        private readonly IFileUtility _fileUtility;
        private readonly IAppFileUtility _appFileUtility;

        public ProfileAppReaderWriter(IXmlSerializerWrapper<ProfileAppList> xmlSerializer, IFileUtility fileUtility, IAppFileUtility appFileUtility)
        {
            _xmlSerializer = xmlSerializer;
            _fileUtility = fileUtility;
            _appFileUtility = appFileUtility;
        }
        
        public void WriteProfileApps(IList<IProfileApp> apps, string filePath = null)
        {
            var profileAppList = new ProfileAppList
            {
                ProfileApps = ListExtensions.DowncastToList<IProfileApp, ProfileApp>(apps)
            };

            // A caller-supplied path replaces the default location; only null falls back to it.
            filePath = filePath ?? GetFilePath();
            _xmlSerializer.WriteToFile(filePath, profileAppList);
        }

        private string GetFilePath()
        {
            return _fileUtility.CombinePath(_appFileUtility.GetSpecialAppFolder(SpecialAppFolder.AppDataRootUser), "profile_apps.xml");
        }

        public IList<IProfileApp> ReadProfileApps(string filePath = null)
        {
            filePath = filePath ?? GetFilePath();

            ProfileAppList profileApps = _xmlSerializer.ReadFromFile(filePath);
            // The null from the wrapper is returned as is, so callers must handle a null list.
            if (profileApps == null)
            {
                return null;
            }

            return ListExtensions.UpcastList<ProfileApp, IProfileApp>(profileApps.ProfileApps);
        }
    }
}
