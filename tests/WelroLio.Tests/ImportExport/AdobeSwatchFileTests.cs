using System;
using System.IO;
using WelroLio.Core.Adobe;
using Xunit;

namespace WelroLio.Tests.ImportExport
{
    /// <summary>
    /// ASE and ACO swatch files written and read back through the Core/Adobe wrappers, with the
    /// colour values converted as AdobeUtility converts them (D50 Lab out, file values back in).
    /// </summary>
    public class AdobeSwatchFileTests : IDisposable
    {
        /// <summary>
        /// A fresh folder per test instance; Dispose deletes it with everything written into it.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "AdobeSwatchFileTests-" + Guid.NewGuid().ToString("N"));
        private readonly AdobeColorUtility _colorUtility = new AdobeColorUtility();

        public AdobeSwatchFileTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private string WriteLabSwatches(Func<ACPalette, string, bool> write, string fileName)
        {
            var filePath = Path.Combine(_folder, fileName);
            using (var palette = new ACPalette())
            {
                using (var red = new ACColor("Signal Red", ACColorSpace.Lab, _colorUtility.GetAdobeValuesFromLab(48.25, 67.5, 44.75)))
                using (var grey = new ACColor("Grau \u00fc", ACColorSpace.Lab, _colorUtility.GetAdobeValuesFromLab(60, -0.5, 1.25)))
                {
                    palette.AddColor(red);
                    palette.AddColor(grey);
                }
                Assert.True(write(palette, filePath));
            }
            return filePath;
        }

        private void AssertLabSwatchesReadBack(string filePath, double tolerance)
        {
            using (var palette = new ACPalette(filePath))
            {
                Assert.Equal(2, palette.ColorCount);
                using (var red = palette.GetColor(0))
                {
                    Assert.Equal("Signal Red", red.Name);
                    Assert.Equal(ACColorSpace.Lab, red.ColorSpace);
                    var coordinates = red.Coordinates;
                    var lab = _colorUtility.GetLabFromAdobeValues(coordinates[0], coordinates[1], coordinates[2]);
                    Assert.Equal(48.25, lab[0], tolerance);
                    Assert.Equal(67.5, lab[1], tolerance);
                    Assert.Equal(44.75, lab[2], tolerance);
                }
                using (var grey = palette.GetColor(1))
                {
                    Assert.Equal("Grau \u00fc", grey.Name);
                }
            }
        }

        [Fact]
        public void LabSwatchesWrittenAsAseReadBackWithNamesAndValues()
        {
            var filePath = WriteLabSwatches((palette, path) => palette.WriteAseToFile(path), "swatches.ase");

            // An ASE file starts with the ASCII signature ASEF.
            Assert.Equal("ASEF", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(filePath), 0, 4));
            AssertLabSwatchesReadBack(filePath, 0.001);
        }

        [Fact]
        public void LabSwatchesWrittenAsAcoReadBackWithNamesAndValues()
        {
            var filePath = WriteLabSwatches((palette, path) => palette.WriteAcoToFile(path), "swatches.aco");

            // ACO read-back is allowed ten times the ASE tolerance.
            AssertLabSwatchesReadBack(filePath, 0.01);
        }

        [Fact]
        public void AFileThatIsNoSwatchFileIsRefused()
        {
            var filePath = Path.Combine(_folder, "notes.ase");
            File.WriteAllText(filePath, "x");

            // A one-character file has no swatch header, so reading it throws.
            Assert.Throws<ApplicationException>(() => new ACPalette(filePath));
        }
    }
}
