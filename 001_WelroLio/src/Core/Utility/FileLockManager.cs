/*
 * Keeps read streams open on files, keyed by path, until they are released one at a time or all
 * together. All three operations share one dictionary, which is created lazily on first access.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using WelroLio.Core.Config;

namespace WelroLio.Core.Utility
{
    [InjectedSingleton]
    public class FileLockManager : IFileLockManager
    {
        private readonly IFileUtility _fileUtility;
        private Dictionary<string, Stream> _streamList;

        public FileLockManager(IFileUtility fileUtility)
        {
            _fileUtility = fileUtility;
        }

        public Dictionary<string, Stream> StreamDictionary
        {
            get
            {
                // Because of the lazy creation, the public dictionary is never null.
                return _streamList ?? (_streamList = new Dictionary<string, Stream>());
            }
        }

        public void LockFile(string filePath)
        {
            Stream fileStream = _fileUtility.OpenReadStream(filePath, true); 
            
            // Keys use the default string comparer and are case-sensitive. Adding a path that is
            // already held, without unlocking it in between, makes Dictionary.Add throw
            // ArgumentException.
            StreamDictionary.Add(filePath, fileStream);
        }

        public bool UnlockFile(string filePath)
        {
            Stream fileStream;

            if (StreamDictionary.TryGetValue(filePath, out fileStream))
            {
                // Closing the stream comes before removing the entry. Paths that were never locked
                // return false.
                fileStream.Close();
                StreamDictionary.Remove(filePath);
                return true;
            }

            return false;
        }

        public void UnlockAllFiles()
        {
            // The keys are copied first because UnlockFile removes entries, and a dictionary
            // cannot be changed while its key collection is being enumerated.
            var keyList = StreamDictionary.Keys.ToList();

            foreach (var key in keyList)
            {
                UnlockFile(key);
            }
        }
    }
}
