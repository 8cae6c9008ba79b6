/*
 * Tests that cloning a colour gives a new object id unless asked to keep it. Also tests that a
 * five-ink CMYK value survives a BinaryFormatter round trip inside a ColorValueDictionary.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.Config;
using Xunit;

namespace WelroLio.Tests.Colour
{
    public class ColourCopyTests
    {
        [Fact]
        public void ACopiedColourTakesANewIdUnlessItsIdIsRetained()
        {
            var color = new Color { Name = "Coral", Category = "Red, Pink" };

            // Clone(false) takes a new ObjectId and Clone(true) keeps it; both copy the name and
            // category.
            var pasted = color.Clone(false);
            var moved = color.Clone(true);

            Assert.NotEqual(color.ObjectId, pasted.ObjectId);
            Assert.Equal(color.ObjectId, moved.ObjectId);
            Assert.Equal("Coral", pasted.Name);
            Assert.Equal("Red, Pink", pasted.Category);
        }

        [Fact]
        public void AFiveInkColourValueCanBeSavedAndReadBack()
        {
            var keyProvider = new ColorValueKeyProvider();
            var values = new ColorValueDictionary(keyProvider);
            // Four ink values plus Color5Value 50, with ValueCount 5. The key is generated only
            // after all five are set.
            var cmyk5 = new ColorValueCmykPlusN(ColorValueGenerated.No, new ColorSpec(IlluminantTypes.D50, ObserverTypes.Two), 10, 20, 30, 40) { Color5Value = 50, ValueCount = 5 };
            cmyk5.DefaultKey = keyProvider.GenerateKey(cmyk5);
            values.Add(cmyk5);

            // Reading back takes the key provider from the program's container.
            var previousContainer = InjectionContainerHolder.Container;
            var container = new InjectionContainer(new StructureMapContainerImplementation());
            container.RegisterType<IColorValueKeyProvider, ColorValueKeyProvider>(true);
            InjectionContainerHolder.Container = container;
            var formatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, values);
                stream.Position = 0;
                try
                {
                    var read = (ColorValueDictionary)formatter.Deserialize(stream);

                    // The fifth ink is found again under the key the value was saved with.
                    Assert.Equal(50, ((IColorValueCmykPlusN)read[cmyk5.DefaultKey]).Color5Value);
                }
                finally
                {
                    // Restored in finally, so later tests see the earlier container even when the
                    // read fails.
                    InjectionContainerHolder.Container = previousContainer;
                }
            }
        }
    }
}
