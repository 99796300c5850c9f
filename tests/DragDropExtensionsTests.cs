/*
 * Checks that IsOrientationSet is true only when every bit of the queried value is present: 1 | 8
 * holds 1 and itself, but not 1 | 4, because 4 is missing.
 */
using EvdaZa;
using Xunit;

namespace EvdaZa.Tests
{
    public class DragDropExtensionsTests
    {
        [Fact]
        public void IsOrientationSetNeedsEveryBitOfTheOrientation()
        {
            var value = DragDropOrientations.VerticalInsert | DragDropOrientations.HorizontalScroll;

            Assert.True(value.IsOrientationSet(DragDropOrientations.VerticalInsert));
            Assert.True(value.IsOrientationSet(value));
            Assert.False(value.IsOrientationSet(DragDropOrientations.VerticalInsert | DragDropOrientations.VerticalScroll));
        }
    }
}
