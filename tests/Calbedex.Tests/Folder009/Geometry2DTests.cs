using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Calbedex.Tests.Folder009
{
    // The drawing and font readers tell holes from outer rings by where one ring lies against the
    // others (Geometry2D.ClassifyContainment: 1 inside, -1 outside, 0 across an edge).
    public class Geometry2DTests
    {
        private static List<Vector2> Ring(params double[] xy) =>
            Enumerable.Range(0, xy.Length / 2).Select(i => new Vector2(xy[2 * i], xy[2 * i + 1])).ToList();

        private static readonly List<Vector2> Outer = Ring(0, 0, 10, 0, 10, 10, 0, 10);
        private static readonly List<Vector2> Inner = Ring(1, 1, 9, 1, 9, 9, 1, 9);
        private static readonly List<Vector2> LShape = Ring(0, 0, 4, 0, 4, 2, 2, 2, 2, 4, 0, 4);

        public static IEnumerable<object[]> Cases()
        {
            var small = Ring(4, 4, 6, 4, 6, 6);
            foreach (var mode in new[] { 1, 0 })
            {
                yield return new object[] { mode, small, new[] { Outer }, 1 };
                yield return new object[] { mode, Ring(20, 20, 21, 20, 21, 21), new[] { Outer }, -1 };
                yield return new object[] { mode, Ring(9, 5, 11, 5, 11, 6), new[] { Outer }, 0 };
                // Both corners lie in the L's arms, but the side between them crosses the notch.
                yield return new object[] { mode, Ring(3.5, 1.5, 1.5, 3.5), new[] { LShape }, 0 };
            }
            // Two rings wound the same way round the points: odd-even counts them out, winding in.
            yield return new object[] { 1, small, new[] { Outer, Inner }, -1 };
            yield return new object[] { 0, small, new[] { Outer, Inner }, 1 };
        }

        [Theory]
        [MemberData(nameof(Cases))]
        public void ARingIsClassedByWhereItLiesAgainstTheOthers(int mode, List<Vector2> points, List<Vector2>[] rings, int expected)
        {
            Assert.Equal(expected, Geometry2D.ClassifyContainment(points, rings.ToList(), mode));
        }

        [Theory]
        [InlineData(3, 1, true)]
        [InlineData(3, 3, false)]
        [InlineData(1, 3, true)]
        [InlineData(5, 1, false)]
        public void APointIsInAConcaveRingByRayCastingAndByWinding(double x, double y, bool inside)
        {
            var point = new Vector2(x, y);

            Assert.Equal(inside, Geometry2D.IsPointInPolygonByRayCasting(point, LShape));
            Assert.Equal(inside, Geometry2D.IsPointInPolygon(point, LShape));
        }

        [Theory]
        [InlineData(0, 0, 4, 4, 0, 4, 4, 0, true)]
        [InlineData(0, 0, 4, 4, 4, 4, 8, 0, false)]
        [InlineData(0, 0, 4, 0, 0, 1, 4, 1, false)]
        public void OnlyAProperCrossingGivesAnIntersectionPoint(double ax, double ay, double bx, double by, double cx, double cy, double dx, double dy, bool crosses)
        {
            Vector2 a = new Vector2(ax, ay), b = new Vector2(bx, by), c = new Vector2(cx, cy), d = new Vector2(dx, dy);

            Assert.Equal(crosses, Geometry2D.SegmentsIntersect(a, b, c, d));
            var point = Geometry2D.SegmentIntersectionPoint(a, b, c, d, 1e-9);
            Assert.Equal(crosses, point.HasValue);
            if (crosses)
                Assert.Equal((2d, 2d), (point!.Value.X, point.Value.Y));
        }

        [Fact]
        public void AStraightBezierGetsTheBoundsOfItsEnds()
        {
            // DrawingIo expands a drawing's bounds by each shape; a curve whose control points share
            // one coordinate has no extreme on that axis.
            var curve = new BezierCurve(new Vector2(0, 1), new Vector2(1, 1), new Vector2(2, 1), new Vector2(3, 1), 0, 0, 0);
            var bounds = new BoundingBox();

            curve.InitializeContext(bounds);

            Assert.Equal((0d, 1d, 3d, 1d), (bounds.Min.X, bounds.Min.Y, bounds.Max.X, bounds.Max.Y));
        }

        [Fact]
        public void ARotatedEllipticArcKeepsItsSpanOnTheEllipse()
        {
            // A quarter circle from +X to +Y turned a quarter about its centre runs from +Y to -X.
            var arc = new EllipticArc(new Vector2(0, 0), 0, 1, 1, 0, System.Math.PI / 2, 0, 0);
            var bounds = new BoundingBox();

            arc.RotateAround(System.Math.PI / 2, new Vector2(0, 0));
            arc.InitializeContext(bounds);

            Assert.Equal((-1d, 0d, 0d, 1d), (System.Math.Round(bounds.Min.X, 9), System.Math.Round(bounds.Min.Y, 9), System.Math.Round(bounds.Max.X, 9), System.Math.Round(bounds.Max.Y, 9)));
        }

        [Fact]
        public void ScalingAMarkerKeepsItsLabelAngle()
        {
            var marker = new MarkerElement("A", new Vector2(1, 1), 0.5, MarkerElement.Alignment.Left, new Vector32(0, 0, 0), new Vector32(1, 0, 0), 0);

            marker.WriteNumber(2);

            Assert.Equal(0.5, marker.rotation);
        }
    }
}
