using WelroLio.Core.ColorObjects;
using Xunit;

namespace WelroLio.Tests.Colour
{
    public class ColourCopyTests
    {
        [Fact]
        public void ACopiedColourTakesANewIdUnlessItsIdIsRetained()
        {
            var color = new Color { Name = "Coral", Category = "Red, Pink" };

            var pasted = color.Clone(false);
            var moved = color.Clone(true);

            Assert.NotEqual(color.ObjectId, pasted.ObjectId);
            Assert.Equal(color.ObjectId, moved.ObjectId);
            Assert.Equal("Coral", pasted.Name);
            Assert.Equal("Red, Pink", pasted.Category);
        }
    }
}
