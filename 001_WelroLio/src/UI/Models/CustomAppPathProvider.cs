/*
 * Keeps a per-user list of extra export locations, keyed by plugin id and stored as XML in the
 * user's app-data folder. Each public method first re-reads the file into _customAppPaths. Methods
 * that change the list write the whole list back. GetCustomPaths asks the plugin which
 * subdirectories match a file's extension, resolves each stored location to one such subdirectory,
 * and appends the resulting file paths to the caller's list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;
using WelroLio.Core.Utility;


namespace WelroLio.UI.Models
{
  /// <summary>
  /// One stored entry. A plugin may own several of them.
  /// </summary>
  [Serializable]
  public class CustomAppPath
  {
    public string PlugInId { get; set; }
    public string FilePath { get; set; }
  }

  [InjectedSingleton]
  public class CustomAppPathProvider : ICustomAppPathProvider
  {
    private const string StorageFileName = "custom_export.xml";
    private readonly IXmlSerializerWrapper<List<CustomAppPath>> _customPathSerializer;
    private readonly IAppFileUtility _appFileUtility;
    private readonly IFileUtility _fileUtility;
    private readonly ILogger _logger;
    private readonly IDirDiscoveryUtility _dirDiscoveryUtility;
    private List<CustomAppPath> _customAppPaths;

    public CustomAppPathProvider(IXmlSerializerWrapper<List<CustomAppPath>> customPathSerializer, 
      IAppFileUtility appFileUtility, IFileUtility fileUtility, IDirDiscoveryUtility dirDiscoveryUtility, ILogger logger)
    {
      _appFileUtility = appFileUtility;
      _fileUtility = fileUtility;
      _customPathSerializer = customPathSerializer;
      _logger = logger;
      _dirDiscoveryUtility = dirDiscoveryUtility;
    }

    /// <summary>
    /// Entries are not checked for duplicates here; GetCustomPaths later skips repeated file paths.
    /// </summary>
    public void AddCustomPath(IAppExportPlugin plugin, string exePath)
    {
      ReadCustomPaths();
      var newPath = new CustomAppPath { PlugInId = plugin.UniqueId, FilePath = exePath };
      _customAppPaths.Add(newPath);
      WriteCustomPaths();
    }

    /// <summary>
    /// Appends to the caller's list without clearing it. It uses only discovered directories that
    /// exist, and adds each combined path at most once.
    /// </summary>
    public void GetCustomPaths(IAppExportPlugin plugin, string fileName, IList<string> paths)
    {
      ReadCustomPaths();
      var customPaths = GetCustomPathsForPlugin(plugin, _fileUtility.GetExtension(fileName));
      if (customPaths == null)
        return;
      foreach (string customPath in customPaths)
      {
        if (_fileUtility.DirectoryExists(customPath))
        {
          string thePath = _fileUtility.CombinePath(customPath, fileName, false);
          if (!paths.Contains(thePath))
            paths.Add(thePath);
        }
      }
    }

    public bool HasCustomPaths(IAppExportPlugin plugin)
    {
      ReadCustomPaths();
      // True only for file plugins with at least one stored entry; the stored directories
      // themselves are not checked.
      return GetCustomPathsForPlugin(plugin, null) != null;
    }

    public void RemoveCustomPaths(IAppExportPlugin plugin)
    {
      ReadCustomPaths();
      // Removes every entry for the plugin id, then rewrites the file, even when nothing matched.
      var removals = _customAppPaths.Where(customAppPath => customAppPath.PlugInId == plugin.UniqueId).ToList();
      _customAppPaths.RemoveAll(removals.Contains);
      WriteCustomPaths();
    }

    private string GetStorageFilePath()
    {
      string appDataDir = _appFileUtility.GetSpecialAppFolder(SpecialAppFolder.AppDataRootUser, null, true);
      return _fileUtility.CombinePath(appDataDir, StorageFileName, false);
    }

    private void ReadCustomPaths()
    {
      string storageFilePath = GetStorageFilePath();

      // A missing file simply means no entries yet.
      if (!_fileUtility.FileExists(storageFilePath))
      {
        _customAppPaths = new List<CustomAppPath>();
        return;
      }

      try
      {
        _customAppPaths = _customPathSerializer.ReadFromFile(storageFilePath);
      }
      catch (Exception e)
      {
        _logger.ErrorFormat("Got an error while reading custom export app paths list [{0}]{1}{2}",
          storageFilePath, Environment.NewLine, e);
        // An unreadable file is logged and deleted, so that the next write starts from an empty
        // list.
        _fileUtility.DeleteFile(storageFilePath, false);
        _customAppPaths = new List<CustomAppPath>();
      }
    }

    private void WriteCustomPaths()
    {
      string storageFilePath = GetStorageFilePath();
      _customPathSerializer.WriteToFile(storageFilePath, _customAppPaths);
    }

    /// <summary>
    /// Returns null for non-file plugins or plugins with no entries. With a null extension, it
    /// returns the raw stored paths. Otherwise each stored path becomes the first matching
    /// subdirectory, and paths without a match are dropped. For example, two stored paths where
    /// only one has a matching subdirectory give a one-entry list, and none give an empty list
    /// rather than null.
    /// </summary>
    private IList<string> GetCustomPathsForPlugin(IAppExportPlugin plugin, string fileExtension)
    {
      var filePlugin = plugin as IAppExportFilePlugin;
      if (filePlugin == null)
        return null;
      var result = _customAppPaths.Where(customAppPath => customAppPath.PlugInId == plugin.UniqueId).
        Select(customAppPath => customAppPath.FilePath).ToList();
      if (result.Count == 0)
        return null;
      if (fileExtension == null)
        return result;
      // a filter
      var filtered = new List<string>();
      foreach (string path in result)
      {
          string discoveredPath = _dirDiscoveryUtility.GetFirstSubDirPath(path, 
            filePlugin.GetSubDirsToFind(fileExtension), filePlugin.SubDirsToIgnore);
        if (discoveredPath != null)
          filtered.Add(discoveredPath);
      }
      return filtered;
    }

  }
}
