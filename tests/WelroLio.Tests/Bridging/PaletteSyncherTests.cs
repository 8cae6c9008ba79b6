/*
 * Checks that unsyncing a palette deletes the file named after it in each sync location and leaves
 * the files of other palettes alone.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using WelroLio.Core.ImportExport;
using WelroLio.Core.Synchronization;
using WelroLio.Core.Utility;
using Xunit;

namespace WelroLio.Tests.Bridging
{
    public class PaletteSyncherTests
    {
        [Fact]
        public void UnsyncFromLocations_DeletesThePaletteFileOfEachLocation()
        {
            var directory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(directory);
            try
            {
                var location = new SyncLocation(directory, ".cxf", FileImportExportTypes.NotSet);
                // The syncher names its files directory + "\" + palette name + extension.
                var syncedFile = directory + @"\" + "Blues" + ".cxf";
                var otherFile = directory + @"\" + "Reds" + ".cxf";
                File.WriteAllText(syncedFile, "x");
                File.WriteAllText(otherFile, "x");

                new PaletteSyncher(new FileUtility(), null, null).UnsyncFromLocations("Blues", new List<SyncLocation> { location });

                // Polls up to 100 times at 50 ms, about five seconds, since the file may still
                // exist when UnsyncFromLocations returns.
                for (int i = 0; i < 100 && File.Exists(syncedFile); i++)
                {
                    Thread.Sleep(50);
                }
                Assert.False(File.Exists(syncedFile));
                Assert.True(File.Exists(otherFile));
            }
            finally
            {
                // Removes the file that should survive and then the directory with anything left
                // in it, whether or not the asserts passed.
                File.Delete(directory + @"\Reds.cxf");
                Directory.Delete(directory, true);
            }
        }
    }
}
