using System.Linq;
using Xunit;

namespace Calbedex.Tests.Folder009
{
    // Mesh2 fills closed outlines by cutting them into triangles with PolygonTriangulator.
    public class PolygonTriangulatorTests
    {
        // An L: a 4 x 4 square without its 2 x 2 upper right corner, counter-clockwise.
        private static readonly Vector2[] L =
        {
            new Vector2(0, 0), new Vector2(4, 0), new Vector2(4, 2),
            new Vector2(2, 2), new Vector2(2, 4), new Vector2(0, 4),
        };

        private static double Cross(Vector2[] p, int[] t, int i) =>
            Vector2.Cross(p[t[i + 1]] - p[t[i]], p[t[i + 2]] - p[t[i]]) / 2;

        [Theory]
        [InlineData(false, false)]
        [InlineData(true, false)]
        [InlineData(false, true)]
        [InlineData(true, true)]
        public void AConcaveRingIsCoveredByTrianglesOfItsOwnArea(bool clockwise, bool flipWinding)
        {
            var points = clockwise ? L.Reverse().ToArray() : L;

            var triangles = new PolygonTriangulator().Triangulate(points, flipWinding);

            Assert.Equal(4 * 3, triangles.Length);
            var areas = Enumerable.Range(0, 4).Select(t => Cross(points, triangles, t * 3)).ToList();
            Assert.Equal(12, areas.Sum(a => System.Math.Abs(a)), 6);
            // Each triangle winds one way; flipping turns a reversed ring's triangles back to the
            // ring's own winding.
            Assert.True(areas.All(a => a * areas[0] > 0));
        }
    }
}
