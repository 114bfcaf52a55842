using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Calbedex.Tests.Fonts
{
    // The font reader makes bold glyphs by growing their outlines through PolygonSet.Offset; the
    // drawing code cuts and joins outlines through the same set's boolean operations.
    public class PolygonSetTests
    {
        private static List<Vector2> Square(double x, double y, double size) =>
            new List<Vector2> { new Vector2(x, y), new Vector2(x + size, y), new Vector2(x + size, y + size), new Vector2(x, y + size) };

        private static double Area(List<List<Vector2>> rings) =>
            rings.Sum(r => System.Math.Abs(r.Select((p, i) => p.X * r[(i + 1) % r.Count].Y - r[(i + 1) % r.Count].X * p.Y).Sum()) / 2);

        [Fact]
        public void OffsetGrowsARingOnEverySideWithSquareCorners()
        {
            var grown = new PolygonSet(new List<List<Vector2>> { Square(0, 0, 10) })
                .Offset(1, 8, Clipper2Lib.JoinType.Miter, Clipper2Lib.EndType.Polygon).ToNestedPoints();

            Assert.Single(grown);
            Assert.Equal((-1d, 11d), (grown[0].Min(p => p.X), grown[0].Max(p => p.X)));
            Assert.Equal((-1d, 11d), (grown[0].Min(p => p.Y), grown[0].Max(p => p.Y)));
            Assert.Equal(144, Area(grown), 6);
        }

        [Theory]
        [InlineData("union", 175)]
        [InlineData("intersection", 25)]
        [InlineData("difference", 75)]
        public void BooleanOperationsOfTwoOverlappingSquares(string operation, double area)
        {
            var clip = new PolygonSet(new List<List<Vector2>> { Square(0, 0, 10) });
            var subject = new PolygonSet(new List<List<Vector2>> { Square(5, 5, 10) });

            PolygonSet result = operation switch
            {
                "union" => clip.Union(subject, 1, false, 4),
                "intersection" => clip.Intersect(subject, 1, false, 4),
                _ => clip.Difference(subject, 1, false, 4),
            };

            Assert.Equal(area, Area(result.ToNestedPoints()), 6);
        }
    }
}
