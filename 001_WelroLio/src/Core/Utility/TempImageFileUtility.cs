using System;
using System.IO;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;

namespace WelroLio.Core.Utility
{
  /// <summary>
  /// Utility methods to work with file paths temporarily pointing to the temp folder.
  /// </summary>
  [InjectedSingleton]
  public class TempImageFileUtility : ITempImageFileUtility
  {
    private readonly IFileUtility _fileUtility;
    private readonly IAppFileUtility _appFileUtility;

    public TempImageFileUtility(IFileUtility fileUtility, IAppFileUtility appFileUtility)
    {
      _fileUtility = fileUtility;
      _appFileUtility = appFileUtility;
    }

    /// <summary>
    /// Checks whether each file path exists in the temp folder and if so copies it to the Images folder.
    /// Returns file paths pointing to the same file in the Images folder (if they were in the temp folder)
    /// or to the original file (if they weren't in the temp folder).
    /// </summary>
    public string[] GetSafeImageFilenames(params string[] imageFileNames)
    {
      string[] newPaths = new string[imageFileNames.Length];
      for (int i = 0; i < newPaths.Length; i++)
      {
        newPaths[i] = GetSafeImageFilename(imageFileNames[i]);
      }

      return newPaths;
    }

    /// <summary>
    /// Files under the temp folder or the Internet cache are copied into the app's Images folder so
    /// they stay available after those folders are cleaned. Any other path is returned unchanged,
    /// though lowercased.
    /// </summary>
    private string GetSafeImageFilename(string imageFileName)
    {
      // The path is lowercased so that the prefix checks ignore case. As a result, the returned
      // path is also lowercased, even for files outside temp.
      imageFileName = imageFileName.ToLower();

      if (imageFileName.StartsWith(_fileUtility.GetTempFolderPath().ToLower()) ||
          imageFileName.StartsWith(_fileUtility.GetSpecialFolder(Environment.SpecialFolder.InternetCache).ToLower()))
      {
        string destFolder = _appFileUtility.GetSpecialAppFolder(SpecialAppFolder.Images);
        string destPath = _fileUtility.CombinePath(destFolder, Path.GetFileName(imageFileName));
        // When a file with the same name already exists, it is reused only if it is byte-for-byte
        // identical. Otherwise the copy gets a random name with the original extension, so the
        // existing image is never overwritten.
        if (_fileUtility.FileExists(destPath))
        {
          // check if it's the same file
          byte[] oldFileContents = _fileUtility.ReadBytesFromFile(imageFileName);
          byte[] newFileContents = _fileUtility.ReadBytesFromFile(destPath);

          if (oldFileContents.Length == newFileContents.Length)
          {
            int i;
            // If the loop finishes without a mismatch, i equals the length, which means both files
            // have the same contents.
            for (i = 0; i < oldFileContents.Length; ++i)
            {
              if (oldFileContents[i] != newFileContents[i])
              {
                break;
              }
            }

            if (i == oldFileContents.Length)
            {
              return destPath;
            }

          }

          destPath = _fileUtility.CombinePath(destFolder, Path.GetRandomFileName()) +
                     Path.GetExtension(imageFileName);
        }

        _fileUtility.CopyFile(imageFileName, destPath);
        return destPath;
      }
      return imageFileName;
    }
  }
}
