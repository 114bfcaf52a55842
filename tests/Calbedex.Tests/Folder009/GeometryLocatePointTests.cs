using Xunit;

namespace Calbedex.Tests.Folder009
{
    // The integer clipping paths place a point against a ring: inside, outside or on its outline.
    public class GeometryLocatePointTests
    {
        // An L: a 40 x 40 square without its 20 x 20 upper right corner.
        private static ItemList L()
        {
            var ring = new ItemList(6);
            foreach (var (x, y) in new[] { (0, 0), (40, 0), (40, 20), (20, 20), (20, 40), (0, 40) })
                ring.Add(new IntPoint((long)x, (long)y));
            return ring;
        }

        [Theory]
        [InlineData(10, 10, (int)PointLocation.IsInside)]
        [InlineData(30, 10, (int)PointLocation.IsInside)]
        [InlineData(30, 30, (int)PointLocation.IsOutside)]
        [InlineData(-5, 10, (int)PointLocation.IsOutside)]
        [InlineData(40, 10, (int)PointLocation.IsOn)]
        [InlineData(30, 20, (int)PointLocation.IsOn)]
        [InlineData(20, 20, (int)PointLocation.IsOn)]
        public void APointIsInsideOutsideOrOnTheRing(long x, long y, int expected)
        {
            Assert.Equal((PointLocation)expected, Geometry.LocatePoint(new IntPoint(x, y), L()));
        }

        [Fact]
        public void ARingOfTwoPointsHasNoInside()
        {
            var line = new ItemList(2) { new IntPoint(0L, 0L), new IntPoint(10L, 10L) };

            Assert.Equal(PointLocation.IsOutside, Geometry.LocatePoint(new IntPoint(5L, 5L), line));
        }
    }
}
