using System;
using System.IO;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;
using WelroLio.Tests.Licence;
using Xunit;

namespace WelroLio.Tests.ImportExport
{
    /// <summary>
    /// An image dropped from the temp folder (a browser's download) is kept in the program's Images
    /// folder, so the palette made from it still finds it after the temp folder is cleaned.
    /// </summary>
    public class DroppedImageCopyTests
    {
        [Fact]
        public void TempImagesAreCopiedOnceAndADifferentImageOfTheSameNameGetsItsOwnCopy()
        {
            using (var files = new TempAppFileUtility())
            {
                var utility = new TempImageFileUtility(new FileUtility(), files);
                var tempFolder = Path.Combine(Path.GetTempPath(), "droppedimage" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(tempFolder);
                try
                {
                    var dropped = Path.Combine(tempFolder, "swatch.png");
                    File.WriteAllBytes(dropped, new byte[] { 1, 2, 3 });
                    var imagesFolder = files.GetSpecialAppFolder(SpecialAppFolder.Images);

                    var first = utility.GetSafeImageFilenames(dropped)[0];
                    var again = utility.GetSafeImageFilenames(dropped)[0];
                    File.WriteAllBytes(dropped, new byte[] { 1, 2, 4 });
                    var changed = utility.GetSafeImageFilenames(dropped)[0];

                    Assert.Equal(Path.Combine(imagesFolder, "swatch.png"), first);
                    Assert.Equal(first, again);
                    Assert.NotEqual(first, changed);
                    Assert.Equal(".png", Path.GetExtension(changed));
                    Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(first));
                    Assert.Equal(new byte[] { 1, 2, 4 }, File.ReadAllBytes(changed));
                    Assert.Equal(2, Directory.GetFiles(imagesFolder).Length);
                }
                finally
                {
                    Directory.Delete(tempFolder, true);
                }
            }
        }
    }
}
