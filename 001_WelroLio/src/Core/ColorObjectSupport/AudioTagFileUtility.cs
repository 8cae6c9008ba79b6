/*
 * Keeps each color's audio tag in an app-owned folder. One method copies the color's audio file
 * into the AudioTags special folder under a name built from the color's ObjectId, then points the
 * color at the copy. The other deletes those files for a set of colors and clears their paths.
 */
using WelroLio.Core.Config;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ImportExport;
using WelroLio.Core.Utility;
using System.Collections.Generic;

namespace WelroLio.Core.ColorObjectSupport
{
    [InjectedSingleton]
    public class AudioTagFileUtility : IAudioTagFileUtility
    {
        private readonly IAppFileUtility _appFileUtility;
        private readonly IFileUtility _fileUtility;

        public AudioTagFileUtility(IAppFileUtility appFileUtility, IFileUtility fileUtility)
        {
            _appFileUtility = appFileUtility;
            _fileUtility = fileUtility;
        }

        public void CopyAudioTagToUniqueFile(Color color)
        {
            // bail if there's no audio file
            if(!color.HasAudioTag)
            {
                return;
            }

            // generate unique file name
            string fileExtenstion = _fileUtility.GetExtension(color.MeasurementAudioLocalFullFilePath);
            // The name is the ObjectId plus the source file's extension, so ObjectId "abc" with a
            // source ending in ".wav" gives "abc.wav".
            string fileName = color.ObjectId + fileExtenstion;

            // determine destination path
            string fullPath = _appFileUtility.GetFileInSpecialAppFolder(SpecialAppFolder.AudioTags, fileName);

            // copy and modify path
            _fileUtility.CopyFile(color.MeasurementAudioLocalFullFilePath, fullPath);
            // The path changes only after CopyFile returns, so if the copy throws, the color still
            // points at its original file.
            color.MeasurementAudioLocalFullFilePath = fullPath;
        }

        public void DeleteAudioTagFilesFor(IEnumerable<Color> colors)
        {
            foreach(var color in colors)
            {
                // bail if there's no audio file
                if(!color.HasAudioTag)
                {
                    continue;
                }

                _fileUtility.DeleteFile(color.MeasurementAudioLocalFullFilePath);
                color.MeasurementAudioLocalFullFilePath = null;
            }
        }
    }
}
