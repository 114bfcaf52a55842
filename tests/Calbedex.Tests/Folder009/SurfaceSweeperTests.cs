using System.Linq;
using Xunit;

namespace Calbedex.Tests.Folder009
{
    // SurfaceSweeper sweeps a pattern ring along a path: the area the pattern covers on its way.
    public class SurfaceSweeperTests
    {
        private static FormattedList Ring(params double[] xy)
        {
            var ring = new FormattedList(xy.Length / 2);
            for (int i = 0; i < xy.Length; i += 2)
                ring.Add(new Vector2D(xy[i], xy[i + 1]));
            return ring;
        }

        // Shoelace over every ring: holes run the other way, so they count negative.
        private static double Area(RowCollection rings) =>
            System.Math.Abs(rings.Sum(r => r.Select((p, i) => p.X * r[(i + 1) % r.Count].Y - r[(i + 1) % r.Count].X * p.Y).Sum()) / 2);

        private static readonly FormattedList Pen = Ring(-1, -1, 1, -1, 1, 1, -1, 1);

        [Theory]
        // A 2 x 2 pen round a closed 10 x 10 square: a 12 x 12 square with an 8 x 8 hole.
        [InlineData(true, 144 - 64, 2)]
        // The same path left open misses its closing side: only the hole's fourth side stays.
        [InlineData(false, 144 - 64 - 2 * 8, 1)]
        public void ThePenCoversABandAlongThePath(bool closed, double area, int rings)
        {
            var path = Ring(0, 0, 10, 0, 10, 10, 0, 10);

            var swept = SurfaceSweeper.CreateSweptSurface(Pen, path, closed, 2);

            Assert.Equal(rings, swept.Count);
            Assert.Equal(area, Area(swept), 6);
        }

        [Fact]
        public void TheOffsetSurfaceSweepsThePenMirrored()
        {
            var pen = Ring(0, 0, 2, 0, 2, 1);
            var path = Ring(0, 0, 10, 0);

            var sum = SurfaceSweeper.CreateSweptSurface(pen, path, false, 0).Single();
            var offset = SurfaceSweeper.CreateOffsetSurface(pen, path, false, 0).Single();

            Assert.Equal((0d, 12d), (sum.Min(p => p.X), sum.Max(p => p.X)));
            Assert.Equal((-2d, 10d), (offset.Min(p => p.X), offset.Max(p => p.X)));
            Assert.Equal((-1d, 0d), (offset.Min(p => p.Y), offset.Max(p => p.Y)));
        }
    }
}
