using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using log4net;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ImportExport;
using WelroLio.Core.ItemObjects;
using WelroLio.Core.UI;
using WelroLio.UI.Core;
using WelroLio.Core.Utility;
using WelroLio.Properties;

namespace WelroLio.Core.ItemObjectSupport
{
  /// <summary>
  /// Handles all aspects of creating item objects from file(s).
  /// </summary>
  public class PaletteItemBuilder : IPaletteItemBuilder
  {
    private readonly IDispatcherWrapper _dispatcherWrapper;
    private readonly IFileUtility _fileUtility;
    private readonly IItemObjectFactory _itemObjectFactory;
    private readonly IFileImporterExporter _fileImporterExporter;

    private readonly Dictionary<string, ContainerItem> _fileNameDictionary;

    /// <summary>
    /// The container item at the root of the loaded files.
    /// </summary>
    private ContainerItem _rootContainerItem;

    /// <summary>
    /// List of file names
    /// </summary>
    private IList<string> _fileNames;

    /// <summary>
    /// List of files that failed to import.
    /// </summary>
    private readonly Dictionary<string,string> _errorFiles;

    /// <summary>
    /// List of files that have warnings like ETF files.
    /// </summary>
    private readonly Dictionary<string, string> _warningFiles;

    /// <summary>
    /// The type of palette being built.
    /// </summary>
    private PaletteTypes _paletteType;

    /// <summary>
    /// The index into the file list of the next file to be processed.
    /// </summary>
    private int _currentIndex;

    public PaletteItemBuilder(IDispatcherWrapper dispatcherWrapper, IFileUtility fileUtility, IItemObjectFactory itemObjectFactory, IFileImporterExporter fileImporterExporter)
    {
      _dispatcherWrapper = dispatcherWrapper;
      _fileUtility = fileUtility;
      _itemObjectFactory = itemObjectFactory;
      _fileImporterExporter = fileImporterExporter;
      _fileNameDictionary = new Dictionary<string, ContainerItem>();
      _errorFiles = new Dictionary<string, string>();
      _warningFiles = new Dictionary<string, string>();
    }

    /// <summary>
    /// Load palette files; directories are taken into account.
    /// </summary>
    /// <param name="paths">
    /// The palette files or directory to be used to create item objects.
    /// </param>
    public void Load(string[] paths, PaletteTypes paletteType)
    {
      _paletteType = paletteType;
      _fileNameDictionary.Clear();
      _errorFiles.Clear();
      _warningFiles.Clear();
      _rootContainerItem = null;

      // A multi-path selection, or a single file, gets a synthetic root named after the parent
      // folder of the first path, so every loaded file has a container to land in.
      if((paths.Length > 1) || _fileUtility.IsFile(paths[0]))
      {
        _rootContainerItem = _itemObjectFactory.CreateContainerItem(_fileUtility.GetDirOrFileName(_fileUtility.GetParentFullPath(paths[0])));
        foreach(string path in paths)
        {
          LoadAllDirectories(path, RootContainerItem);
        }
      }
      else
      {
        // A single directory becomes the root itself, because LoadAllDirectories sets
        // _rootContainerItem when it is given a null container.
        LoadAllDirectories(paths[0], RootContainerItem);
      }
      // The processing order is a snapshot of the dictionary keys. Files found later are not seen
      // until Load runs again.
      _fileNames = _fileNameDictionary.Keys.ToList();
      _currentIndex = 0;
      // These are reset so that LastPaletteItem cannot report an item from a previous Load before
      // ProcessNext runs.
      _lastPaletteItem = null;
      _lastImagePaletteItem = null;
    }

    /// <summary>
    /// Recursively adds each visible directory as a container, with subdirectories before files.
    /// Hidden directories and their contents are skipped, and a path that is neither an existing
    /// directory nor an existing file is silently ignored.
    /// </summary>
    private void LoadAllDirectories(string path, ContainerItem container)
    {
      if (_fileUtility.DirectoryExists(path) && !_fileUtility.DirectoryIsHidden(path))
      {
        ContainerItem newContainer = _itemObjectFactory.CreateContainerItem(_fileUtility.GetDirOrFileName(path));
        if (container != null)
        {
          container.Items.Add(newContainer);
        }
        else
        {
          _rootContainerItem = newContainer;
        }
        // For each subdirectory recursively call this function.
        string[] directories = _fileUtility.GetFullPathsOfDirectoriesInDir(path);
        for (int i = 0; i < directories.Length; i++)
        {
          LoadAllDirectories(directories[i], newContainer);
        }
        // For all file in current directory recursively call this function.
        IList<string> files = _fileUtility.GetFullPathsOfFilesInDir(path);
        for (int i = 0; i < files.Count; i++)
        {
          LoadAllDirectories(files[i], newContainer);
        }          
        return;
      }
      // if its a file then add its full name to the list of names.
      if (_fileUtility.FileExists(path))
      {
        // Dictionary.Add throws on a duplicate key, so passing the same file twice, or a file plus
        // a folder that contains it, makes Load throw ArgumentException.
        _fileNameDictionary.Add(path, container);                
      }
    }

    /// <summary>
    /// The root container item built by Load.
    /// </summary>
    public ContainerItem RootContainerItem
    {
      get { return _rootContainerItem;}
    }

    /// <summary>
    /// Total number of files start to be processed.
    /// </summary>    
    public int TotalNumberOfFiles 
    {
      // Throws NullReferenceException if read before the first Load, since _fileNames is only
      // assigned there.
      get { return _fileNames.Count; }
    }

    /// <summary>
    /// Index to the file currently being processed.
    /// </summary>
    public int CurrentIndex 
    {
      get { return _currentIndex; }
    }

    /// <summary>
    /// The last PaletteItem created by ProcessNext().
    /// </summary>
    private PaletteItem _lastPaletteItem;
    public PaletteItem LastPaletteItem
    {
      get { return _lastPaletteItem;}
    }

    /// <summary>
    /// The last ImagePaletteItem created by ProcessNext().
    /// </summary>
    private ImagePaletteItem _lastImagePaletteItem;
    public ImagePaletteItem LastImagePaletteItem
    {
      get { return _lastImagePaletteItem; }
    }

    /// <summary>
    /// True if errors, warnings or other exceptions were generated when processing the file.
    /// </summary>
    public virtual bool HasErrorsOrWarnings
    {
      get { return (_errorFiles.Count > 0) || (_warningFiles.Count > 0); }
    }

    #region Messages
    /// <summary>
    /// Builds a message of all files that failed to import and all errors reported by the file system.
    /// </summary>
    public string BuildErrorAndWarningMessage()
    {
      string message = null;
      if(_errorFiles.Count > 0)
      {
        message = BuildMessage(_errorFiles, Resources.PaletteItemBuilder_Failed_to_import_file_0, Resources.PaletteItemBuilder_Failed_to_import_files_0);
      }
      if(_warningFiles.Count > 0)
      {
        if(_errorFiles.Count > 0)
          message += Environment.NewLine + Environment.NewLine;
        message += BuildMessage(_warningFiles, Resources.PaletteItemBuilder_Import_file_warning, Resources.PaletteItemBuilder_Import_files_warning);
      }
      return message;
    }

    /// <summary>
    /// Formats each entry as "name (reason)" joined by ", ". The trailing separator is cut at its
    /// last occurrence, and the plural resource is chosen when there is more than one entry.
    /// </summary>
    private string BuildMessage(ICollection<KeyValuePair<string,string>> messageSource, string singleMessageResKey, string multipleMessageResKey)
    {
      StringBuilder sbFailedFiles = new StringBuilder();
      foreach(var files in messageSource)
      {
        sbFailedFiles.AppendFormat("{0} ({1}), ", _fileUtility.GetDirOrFileName(files.Key), files.Value);
      }
      string failed = sbFailedFiles.ToString();
      // Assumes at least one entry. On an empty source LastIndexOf returns -1 and Remove throws,
      // which is why callers check Count first.
      failed = failed.Remove(failed.LastIndexOf(", "));
      string resKey = messageSource.Count > 1 ? multipleMessageResKey : singleMessageResKey;
      return string.Format(resKey, failed);      
    }
    #endregion

    static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    static readonly bool IsLogErrorEnabled = Log.IsErrorEnabled;

    /// <summary>
    /// If there are more files to be processed this function creates a palette item object for
    /// the next file and returns true.
    /// </summary>
    /// <returns>True if the function found another file and processed it.</returns>
    public bool ProcessNext()
    {
      // Returns false once every file has been consumed, which ends the loop in ProcessAll.
      if(_fileNames.Count == _currentIndex)
        return false;
      // The index is advanced before importing, so a file that throws is counted as processed and
      // is not retried.
      string filename = _fileNames[_currentIndex++];
      FileImportInfo info = new FileImportInfo {FilePath = filename};
      try
      {
        IList<PaletteItem> paletteItems = _fileImporterExporter.ImportFile(info, _paletteType);
        // These are cleared on each call so an unsupported or empty file leaves both properties
        // null, not stale.
        _lastPaletteItem = null;
        _lastImagePaletteItem = null;
        if(info.IsSupportedType && paletteItems != null && paletteItems.Count > 0)
        {
          var items = paletteItems.DowncastList<IItem, PaletteItem>();

          // Adding to the container goes through the dispatcher, presumably because the container
          // tree is bound to the UI. The filename is captured so the right container is used even
          // when the dispatch runs later.
          _dispatcherWrapper.SafeDispatch(() =>
          {
            _fileNameDictionary[filename].Items.AddRange(items);
          });

          // Only the first imported item is exposed. An image item fills both properties, while
          // any other item fills only LastPaletteItem.
          ImagePaletteItem ipi = paletteItems[0] as ImagePaletteItem;
          if(ipi != null)
          {
            _lastPaletteItem = ipi;
            _lastImagePaletteItem = ipi;
          }
          else
          {
            PaletteItem pi = paletteItems[0]; // The PaletteItem for all other non-image palette file types
            if(pi != null)
            {
              _lastPaletteItem = pi;
            }
          }
          if(info.ImportWarning != null)
          {
            _warningFiles.Add(filename, info.ImportWarning);            
          }
        }
      }
        
      catch(Exception e)
      {
        if(IsLogErrorEnabled)
        {
          Log.ErrorFormat("Error processing file [{0}]:{1}{2}", filename, Environment.NewLine, e);
        }
        // Failures are recorded here and not rethrown, so one bad file does not stop the batch.
        // Another failure for the same path would throw from Add.
        _errorFiles.Add(filename, e.Message);
      }
      return true;
    }

    /// <summary>
    /// Create palette item objects for all remaining files that haven't 
    /// yet been processed in the Load function.
    /// </summary>
    public void ProcessAll()
    {
      // The empty body is intentional, because ProcessNext does all the work and its return value
      // drives the loop.
      do
      {        
      } while(ProcessNext());
    }
  }
}
