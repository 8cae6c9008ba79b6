/*
 * Keeps a list for each device id, built by running the given converter over the source values
 * when they are set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelroLio.Capsure.Core.Sync
{
    /// <summary>
    /// Per-device lists of FileInfoItem, converted from the source values by the function given.
    /// </summary>
    public class FileInfoDictionary<T> : IFileInfoDictionary<T>
    {
        private readonly Func<IEnumerable<T>, IEnumerable<FileInfoItem>> _convert;
        private readonly Dictionary<string, List<FileInfoItem>> _files = new Dictionary<string, List<FileInfoItem>>();

        public FileInfoDictionary(Func<IEnumerable<T>, IEnumerable<FileInfoItem>> convert)
        {
            _convert = convert;
        }

        public List<FileInfoItem> this[string deviceId]
        {
            get
            {
                List<FileInfoItem> files;
                // An unknown device gets a new empty list on each read, and that list is not
                // stored, so adding to it changes nothing; a known device gets the stored list
                // itself.
                return _files.TryGetValue(deviceId, out files) ? files : new List<FileInfoItem>();
            }
        }

        public void SetFiles(string deviceId, IEnumerable<T> valuesToConvertFrom)
        {
            // ToList runs the converter once, now, and replaces any earlier list for the device.
            _files[deviceId] = _convert(valuesToConvertFrom).ToList();
        }

        public void Clear(string deviceId)
        {
            // Removing an id that is not there does nothing.
            _files.Remove(deviceId);
        }
    }
}
