/*
 * Finds installed applications that match the configured profile app definitions and exposes them
 * as ProfileApp objects with a name and an icon image. The constructor loads the definitions
 * first, because every search step reads them, and then scans once, so ProfileApps reflects the
 * installs present at construction. Each installed-app entry from the registry utility is matched
 * by search term. Its value is read as an uninstaller path, and that path's folder is searched for
 * a known executable.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using WelroLio.Core.ItemObjects;

namespace WelroLio.Core.Utility
{
    public class ProfileAppDiscoveryUtility : IProfileAppDiscoveryUtility
    {
        private readonly IRegistryUtility _registryUtility;
        private readonly IImageUtility _imageUtility;
        private readonly IFileUtility _fileUtility;
        private readonly IProfileAppDefinitionConfigSerializer _profileAppDefinitionConfigSerializer;

        private IProfileAppDefinitionConfig _profileAppDefinitionConfig;

        public IList<IProfileApp> ProfileApps { get; private set;}

        public ProfileAppDiscoveryUtility(IRegistryUtility registryUtility, IImageUtility imageUtility, IFileUtility fileUtility, IProfileAppDefinitionConfigSerializer profileAppDefinitionConfigSerializer)
        {
            _registryUtility = registryUtility;
            _imageUtility = imageUtility;
            _fileUtility = fileUtility;
            _profileAppDefinitionConfigSerializer = profileAppDefinitionConfigSerializer;

            ReadProfileAppsConfig();
            ProfileApps = FindProfileApps();
        }

        private void ReadProfileAppsConfig()
        {
            _profileAppDefinitionConfig = _profileAppDefinitionConfigSerializer.ReadConfiguration();
        }

        private IList<IProfileApp> FindProfileApps()
        {
            var profileApps = new List<IProfileApp>();

            IDictionary<string, string> installedApps = _registryUtility.ListOfInstalledApps;
            // For each registry entry only the first definition whose search term occurs in the
            // key or the value is used, as a case-sensitive substring match. The break after it,
            // even when no executable is found, means one entry yields at most one app, while the
            // same app listed under two entries is added twice.
            foreach (var keyValuePair in installedApps)
            {
                foreach ( var appDefinition in _profileAppDefinitionConfig.ProfileAppDefinitions)
                {
                    if ( ( keyValuePair.Key.Contains(appDefinition.RegKeySearchTerm) || keyValuePair.Value.Contains(appDefinition.RegKeySearchTerm) ) )
                    {
                        var exePath = FindExePathFromUninstallPath(keyValuePair.Value.Replace("\"",""));
                        if ( string.IsNullOrEmpty(exePath) )
                        {
                            break;
                        }
                        var profileApp = new ProfileApp(exePath)
                        {
                            Name = GenerateAppNameFromExePath(exePath, keyValuePair.Value)
                        };

                        Icon icon = _imageUtility.IconFromExecutable(exePath);
                        profileApp.Image = _imageUtility.ConvertToBitmapSource(icon);

                        profileApps.Add(profileApp);
                        break;
                    }
                }
            }

            return profileApps;
        }

        private string FindExePathFromUninstallPath(string uninstallPath)
        {
            //Get rid of the last file name, which is the uninstaller
            int lastSeparator = uninstallPath.LastIndexOf('\\');
            if ( lastSeparator < 0 )
            {
                return "";
            }
            string parentDirectory = uninstallPath.Substring(0, lastSeparator);

            //If we can find the expected executable in the directory, return it. Otherwise return empty
            return FindExeInDir(parentDirectory);
        }

        /// <summary>
        /// Returns the first .exe whose file name exactly equals the ExecutableName of any
        /// definition, not only the one that matched the registry entry. Returns an empty string
        /// when the folder is missing or holds no such file.
        /// </summary>
        private string FindExeInDir(string pathToDir)
        {
            if ( !_fileUtility.DirectoryExists( pathToDir ) )
            {
                return "";
            }

            IList<string> filesInDir = _fileUtility.GetFullPathsOfFilesInDir(pathToDir, true, new[] { ".exe" });

            foreach (string filePath in filesInDir)
            {
                if ( _profileAppDefinitionConfig.ProfileAppDefinitions.Any( appDefinition => _fileUtility.GetDirOrFileName( filePath ) == appDefinition.ExecutableName ) )
                {
                    return filePath;
                }
            }

            return "";
        }

        /// <summary>
        /// The display name comes from the definition whose ExecutableName equals the file name,
        /// which may differ from the definition that matched the registry entry. An empty path or
        /// an unmatched name throws.
        /// </summary>
        private string GenerateAppNameFromExePath(string pathToExe, string searchTerm)
        {
            if ( string.IsNullOrEmpty(pathToExe) )
            {
                throw new Exception(string.Format("Could not find app {0}", searchTerm));
            }
            foreach (var appDefinition in _profileAppDefinitionConfig.ProfileAppDefinitions)
            {
                if ( appDefinition.ExecutableName == _fileUtility.GetDirOrFileName(pathToExe) )
                {
                    return appDefinition.DisplayName;
                }
            }

            throw new Exception(string.Format("Could not find app {0}",searchTerm ));
        }

    }
}
