using System.Windows;
using WelroLio.UI.Controls;
using Xunit;

namespace WelroLio.Tests.UI.Controls
{
    public class ColorGridLayoutTests
    {
        // Four 110-unit columns in a 440-wide grid: scale 1, a 6-unit top border, 100-unit rows.
        private static ColorGridLogic LayOutTenColours(bool showNames, bool showCategories)
        {
            var logic = new ColorGridLogic();
            logic.OnMeasureStart(110, 100, 6, 4, 10, 440, false, showNames, showCategories);
            logic.OnRenderStart(110, 100, 6, 4, 440, 150, showNames, showCategories, 0);
            return logic;
        }

        [Fact]
        public void AClickFindsTheColourUnderItAlsoWhenScrolled()
        {
            var logic = LayOutTenColours(false, false);

            Rect cellRect;
            Assert.Equal(6, logic.GetColorCellIndex(new Point(230, 156), 10, out cellRect));
            Assert.Equal(new Rect(220, 106, 110, 100), cellRect);
            // Row 2, column 3 would be the eleventh colour: no cell there.
            Assert.Equal(-1, logic.GetColorCellIndex(new Point(340, 256), 10));

            logic.ScrollYOffset = 100;
            Assert.Equal(4, logic.GetColorCellIndex(new Point(10, 56), 10));
            Assert.Equal(new Rect(0, 206, 110, 100), logic.GetActualFullRectForItemAtIndex(8, 4));
        }

        [Fact]
        public void RowsMakeRoomForNamesAndRenderingStopsBelowTheViewport()
        {
            Assert.Equal(306, LayOutTenColours(false, false).ActualGridHeight);
            // A name line and a category line of 15 units each under every 100-unit swatch.
            var logic = LayOutTenColours(true, true);
            Assert.Equal(6 + 3 * 130, logic.ActualGridHeight);

            int drawn = 0;
            for (int i = 0; i < 10; i++)
            {
                logic.OnNextColor();
                if (logic.RenderingBelowViewport)
                    break;
                drawn++;
            }
            // Rows start at 6 and 136; the third row starts at 266, below the 150-unit viewport.
            Assert.Equal(8, drawn);
            Assert.Equal(8, logic.GetNumberOfRows(8, 1, false));
            Assert.Equal(1, logic.GetNumberOfRows(8, 4, true));
        }
    }
}
