/*
 * Declares how a color's audio tag is copied to a file of its own, and how the audio tag files of
 * many colors are deleted.
 */
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.ColorObjectSupport;

namespace WelroLio.Core.ColorObjectSupport
{
    public interface IAudioTagFileUtility
    {
        void CopyAudioTagToUniqueFile(Color color);
        void DeleteAudioTagFilesFor(IEnumerable<Color> colors);
    }
}
