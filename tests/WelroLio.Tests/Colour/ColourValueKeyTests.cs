/*
 * Checks that a colour value dictionary keys Lab values by their colour spec, so its D50 lookups
 * find only a D50 value. It also checks that a second value under a key already held is refused by
 * Add and taken by Replace. CreateLab stamps each value's DefaultKey with the same provider the
 * dictionary was given.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorObjectSupport;
using Xunit;

namespace WelroLio.Tests.Colour
{
    public class ColourValueKeyTests
    {
        private readonly ColorValueKeyProvider _keyProvider = new ColorValueKeyProvider();

        private ColorValueLab CreateLab(IlluminantTypes illuminant, double l, double a, double b)
        {
            var lab = new ColorValueLab(ColorValueGenerated.No, new ColorSpec(illuminant, ObserverTypes.Two), l, a, b);
            // The key is set before the value is added, since the dictionary and Replace go by it.
            lab.DefaultKey = _keyProvider.GenerateKey(lab);
            return lab;
        }

        [Fact]
        public void LabValuesAreKeyedByTheirLightingSoAD50LabIsFoundAsSuch()
        {
            var values = new ColorValueDictionary(_keyProvider);
            var d65 = CreateLab(IlluminantTypes.D65, 40, 5, 5);
            values.Add(d65);

            Assert.True(values.HasLab);
            // A D65 Lab counts as a Lab but not as a D50 Lab.
            Assert.False(values.HasD50Lab);

            var d50 = CreateLab(IlluminantTypes.D50, 50, 10, -5);
            values.Add(d50);

            Assert.Equal("Lab Illum:D50/2", d50.DefaultKey);
            Assert.True(values.HasD50Lab);
            Assert.Same(d50, values.D50Lab);
            // The D65 value is found again by the key generated from its spec alone.
            Assert.Same(d65, values[_keyProvider.GenerateKeyLab(new ColorSpec(IlluminantTypes.D65, ObserverTypes.Two))]);
        }

        [Fact]
        public void ASecondValueUnderTheSameLightingMustReplaceTheFirst()
        {
            var values = new ColorValueDictionary(_keyProvider);
            values.Add(CreateLab(IlluminantTypes.D50, 50, 10, -5));
            var remeasured = CreateLab(IlluminantTypes.D50, 60, 0, 0);

            // The values differ (60, 0, 0 against 50, 10, -5), but the key is the same, so a plain
            // Add throws.
            Assert.Throws<System.ArgumentException>(() => values.Add(remeasured));

            values.Replace(remeasured.DefaultKey, remeasured);
            Assert.Same(remeasured, values.D50Lab);
            // Replace leaves one entry under the key, not two.
            Assert.Single(values);
        }
    }
}
