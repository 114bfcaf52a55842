/*
 * Builds drawable shapes and adds them to a caller-supplied list: each builder keeps its inputs in
 * fields and, in AppendTo, adds at most one shape built from them. FilledRegionBuilder turns
 * either a source bounding box or source point lists into one region loop. PolylineBuilder can
 * group its paths by overlapping bounding boxes before adding them as contours, and it carries
 * clipping helpers (offset-and-union and segment clipping). ArcBuilder converts endpoint arc input
 * (start, radii, rotation, large-arc and sweep flags, delta to the end) into a center and start
 * and end angles. AppendTo and AppendArcPoints then both read these values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class GeometryFactory
{
    public sealed partial class FilledRegionBuilder : ShapeBuilderBase
    {
        /// <summary>
        /// The outline comes from source.nte when it is set, otherwise from source.ntf. If neither
        /// is set, the loop is built from an empty list.
        /// </summary>
        public FilledRegionBuilder(
            Point2D origin,
            float width,
            float height,
            float depth,
            FilledRegion.aun fillKind,
            int layerIndex,
            string typeName,
            bool isFilled,
            bool isOutlined,
            bool isMasked,
            string styleName,
            RegionSource source,
            string label,
            byte[] image,
            int alignment
        ) : base(layerIndex)
        {
            nsp = typeName;
            nsw = isFilled;
            nsx = isOutlined;
            nsy = isMasked;
            nso = styleName;
            nsq = origin;
            nsr = width;
            nss = height;
            nst = depth;
            nsv = layerIndex;
            nsu = fillKind;
            nsz = image;
            nta = alignment;
            ntb = source;
            var lines = new List<List<Point2D>>();
            if (source.nte != null)
            {
                // The box is grown by one unit on every side. For example, nte from (0,0) to
                // (10,5) gives corners (-1,-1) and (11,6).
                var bbox = new Bounds2D(
                    new Point2D(source.nte.gic.X - 1, source.nte.gic.Y - 1),
                    new Point2D(source.nte.gid.X + 1, source.nte.gid.Y + 1)
                );
                lines = new List<List<Point2D>>
                {
                    new List<Point2D>
                    {
                        // The rectangle runs min corner, (maxX,minY), max corner, (minX,maxY), and
                        // repeats the first corner so the loop is closed.
                        bbox.gic,
                        new Point2D(bbox.gid.X, bbox.gic.Y),
                        bbox.gid,
                        new Point2D(bbox.gic.X, bbox.gid.Y),
                        bbox.gic
                    }
                };
            }
            else if (source.ntf != null)
            {
                // The source lists are used as they are; no copy is made.
                lines = source.ntf;
            }

            ntc = new FilledRegion.RegionLoop(lines);
        }

        public override void AppendTo(List<PdfPage> pages, int alignment, int styleIndex)
        {
            // The region combines the stored geometry and flags with the alignment and style index
            // passed by the caller. The flags, depth and loop are assigned after construction.
            var region = new FilledRegion(nsq, nsr, nss, nsu, alignment, nso, styleIndex, nsp);
            region.mxl = nsw;
            region.mxm = nsx;
            region.mxn = nsy;
            region.mxe = nst;
            region.mxq = ntc;

            var shape = region;

            pages.Add(shape);
        }
    }

    public sealed partial class PolylineBuilder : ShapeBuilderBase
    {
        public override void AppendTo(List<PdfPage> pages, int alignment, int styleIndex)
        {
            // With no paths, nothing is added to the list.
            if (nts.Count > 0)
            {
                var groups = new List<PathGroup>();
                // Grouping happens only when ntu has a value. Otherwise groups stays empty and all
                // paths are added together at the else branch.
                if (ntu != null)
                    groups = GroupOverlapping(nts);

                // The second FillShape argument is ntu if set, else ntt, else 0. For example,
                // ntt=2 and ntu=null gives 2.
                int textHeight = ntu ?? ntt ?? 0;
                if (ntt != null && ntu == null)
                    textHeight = ntt.Value;
                var shape = new FillShape(ntt ?? 0, textHeight, ntv ?? 0, styleIndex, ntx, false);
                // ntw and nty replace the shape's defaults only when ntw has a value and nty is
                // non-empty.
                shape.ize = ntw == null ? shape.ize : (bool) ntw;
                shape.izc = nty.Count > 0 ? nty : shape.izc;
                
                if (groups.Count > 0)
                {
                    // The second flag is false only when ntt is null and ntu is set; the third
                    // flag is true whenever ntu is set. For example, ntu=3 and ntt=null gives
                    // false and true, once per group.
                    for (var i = 0; i < groups.Count; i++)
                        shape.AddContours(groups[i].nuj, ntt != null || (ntt == null && ntu == null), ntu != null);
                }
                else
                {
                    shape.AddContours(nts, ntt != null || (ntt == null && ntu == null), ntu != null);
                }

                var result = shape;
                pages.Add(result);
            }
        }

        /// <summary>
        /// Merges paths in one pass, in input order: each path's bounding box is tested against the
        /// current group boxes. Every group it intersects grows to cover the box and takes the
        /// path. A path that touches no group starts a new one, so the grouping depends on path
        /// order. AppendTo passes nts, so list[j] is the box of lines[j].
        /// </summary>
        private List<PathGroup> GroupOverlapping(List<List<Point2D>> lines)
        {
            var list = new List<Bounds2D>();
            for (var i = 0; i < nts.Count; i++)
            {
                var lines2d = new Bounds2D();
                foreach (var point in nts[i])
                    lines2d.Extend(point);

                list.Add(lines2d);
            }

            var unitedGeoms = new List<PathGroup>();
            for (var j = 0; j < list.Count; j++)
            {
                var intersect = false;
                for (var k = 0; k < unitedGeoms.Count; k++)
                    if (list[j].Intersects(unitedGeoms[k].nuk))
                    {
                        intersect = true;
                        // Extending by both corners makes the group box the union of the two
                        // boxes.
                        unitedGeoms[k].nuk.Extend(list[j].gic);
                        unitedGeoms[k].nuk.Extend(list[j].gid);
                        unitedGeoms[k].nuj.Add(lines[j]);
                    }

                if (!intersect)
                    unitedGeoms.Add(new PathGroup(list[j], lines[j]));
            }

            return unitedGeoms;
        }

        public Bounds2D FlattenPoints()
        {
            // The box covers every point of every path. With no paths, it is the default Bounds2D.
            var bounds = new Bounds2D();
            foreach (var list in nts)
            foreach (var item in list)
                bounds.Extend(item);

            return bounds;
        }

        private List<List<Point2D>> ClipLines(List<List<Point2D>> lines, List<List<Point2D>> bounds)
        {
            // The margin is 0.002 plus 0.6 times ntv when ntv is set. For example, ntv=1 gives
            // 0.602.
            double clipOffset = 0.002;
            if (ntv != null) clipOffset += ((float) ntv) * 0.6;
            var clipper = new PathClipper(bounds);
            var clipVol = clipper.Offset(clipOffset, 6, CurveMode.Miter, SplitMode.ClosedPolygon);
            var offsetLines = new List<List<Point2D>>();
            foreach (var polyCoords in lines)
            {
                var polygon = new PathClipper(polyCoords);
                // Each path is united with the offset clip volume, and every resulting point list
                // is appended.
                var bounded = clipVol.Union(polygon, 0).ToPointLists();
                offsetLines.AddRange(bounded);
            }

            return offsetLines;
        }

        /// <summary>
        /// Clips each segment between consecutive points against the box with outcodes: gic is the
        /// min corner and gid the max corner. Each visible part adds its two endpoints, so shared
        /// vertices appear twice. A list with fewer than two points gives an empty result.
        /// </summary>
        private List<Point2D> ClipSegments(List<Point2D> lines, Bounds2D bounds)
        {
            const int left = 1;
            const int right = 2;
            const int bottom = 4;
            const int top = 8;

            // Outcode bits: 1 left, 2 right, 4 bottom, 8 top. A point below and left of the box
            // gets 5.
            Func<double, double, Bounds2D, int> getCode =
                (double x, double y, Bounds2D bbox) =>
                {
                    int code = 0;

                    if (x < bbox.gic.X)
                        code |= left;
                    else if (x > bbox.gid.X)
                        code |= right;

                    if (y < bbox.gic.Y)
                        code |= bottom;
                    else if (y > bbox.gid.Y)
                        code |= top;

                    return code;
                };

            var result = new List<Point2D>();
            for (var i = 0; i < lines.Count - 1; i++)
            {
                var p0 = lines[i];
                var p1 = lines[i + 1];
                var x0 = p0.X;
                var x1 = p1.X;
                var y0 = p0.Y;
                var y1 = p1.Y;
                
                var code0 = getCode(x0, y0, bounds);
                var code1 = getCode(x1, y1, bounds);
                var hasPoints = false;
                while (true)
                {
                    // Both endpoints are inside, so the segment as clipped so far is kept.
                    if ((code0 | code1) == 0)
                    {
                        hasPoints = true;
                        break;
                    }

                    // Both endpoints share an outside side, so the segment cannot cross the box
                    // and is dropped.
                    if ((code0 & code1) > 0)
                        break;

                    double xc = 0;
                    double yc = 0;
                    // An outside endpoint is moved to its boundary crossing, testing top, bottom,
                    // right, then left. The loop then re-checks with the new code.
                    var codeOut = code0 > 0 ? code0 : code1;
                    if ((codeOut & top) > 0)
                    {
                        // For example, segment (0,0)-(4,8) against box (0,0)-(10,4): the end is
                        // above, xc = 0 + 4*(4-0)/8 = 2, so it moves to (2,4).
                        xc = x0 + ((x1 - x0) * (bounds.gid.Y - y0) / (y1 - y0));
                        yc = bounds.gid.Y;
                    }
                    else if ((codeOut & bottom) > 0)
                    {
                        xc = x0 + ((x1 - x0) * (bounds.gic.Y - y0) / (y1 - y0));
                        yc = bounds.gic.Y;
                    }
                    else if ((codeOut & right) > 0)
                    {
                        yc = y0 + (y1 - y0) * (bounds.gid.X - x0) / (x1 - x0);
                        xc = bounds.gid.X;
                    }
                    else if ((codeOut & left) > 0)
                    {
                        yc = y0 + (y1 - y0) * ((bounds.gic.X - x0) / (x1 - x0));
                        xc = bounds.gic.X;
                    }

                    if (codeOut == code0)
                    {
                        x0 = xc;
                        y0 = yc;
                        code0 = getCode(x0, y0, bounds);
                    }
                    else
                    {
                        x1 = xc;
                        y1 = yc;
                        code1 = getCode(x1, y1, bounds);
                    }
                }

                if (hasPoints)
                {
                    result.Add(new Point2D(x0, y0));
                    result.Add(new Point2D(x1, y1));
                }
            }

            return result;
        }

        internal sealed partial class PathGroup
        {
            public PathGroup(Bounds2D geom, List<Point2D> boundaries)
            {
                nuj = new List<List<Point2D>>();
                nuk = new Bounds2D();
                nuk = geom;
                nuj.Add(boundaries);
            }
        }
    }

    private sealed partial class ArcBuilder : ShapeBuilderBase
    {
        public ArcBuilder(Point2D startPoint, Point2D radii, double rotation, bool largeArc, bool sweep, Point2D delta, int layerIndex) : base(layerIndex)
        {
            // Y is negated on input so the angle math runs in a Y-up frame. The center is flipped
            // back at the end.
            startPoint.Y *= -1;
            delta.Y *= -1;
            //== 先计算核心椭圆参数
            nuv = rotation;
            nuy = sweep;
            // The delta is rotated into the ellipse's own frame and divided by twice each radius,
            // giving the half-chord on a unit circle. Each axis is clamped to [-1,1].
            var lhsNormed = delta.vgt;
            lhsNormed.Rotate(-nuv);
            lhsNormed.X /= 2 * radii.X;
            lhsNormed.Y /= 2 * radii.Y;
            lhsNormed.X = Math.Max(-1, Math.Min(1, lhsNormed.X));
            lhsNormed.Y = Math.Max(-1, Math.Min(1, lhsNormed.Y));
            // hypotenuseAngle is the angle of the chord's midpoint direction. headAngle is half
            // the angle the chord spans, since a chord of a unit circle has length
            // 2·sin(half-angle). Min(1, …) keeps Asin in range.
            var hypotenuseAngle = Math.Atan2(-lhsNormed.X, lhsNormed.Y);
            var headAngle = Math.Asin(Math.Min(1, lhsNormed.Length()));
            // The small arc spans mid±half. The large arc goes round the other side, from
            // mid-π+half to mid+π-half.
            nuw = largeArc
                ? (hypotenuseAngle - Math.PI) + headAngle
                : hypotenuseAngle - headAngle;
            nux = largeArc
                ? (hypotenuseAngle + Math.PI) - headAngle
                : hypotenuseAngle + headAngle;
            nut = radii.X;
            nuu = radii.Y;
            // The center is the start point minus the rotated ellipse point at the start angle.
            // For example, radii (1,1), no rotation and delta (2,0) give angles -π to 0 and a
            // center one unit right of the start.
            var center = new Point2D(radii.X * Math.Cos(nuw), radii.Y * Math.Sin(nuw));
            center.Rotate(nuv);
            nus = startPoint - center;
            nus.Y *= -1;
        }

        public void AppendArcPoints(List<Point2D> points, bool hasPoints)
        {
            var angleRightHand = nuw;
            var angleLeftHand = nux;

            // Angles are mirrored as π minus angle. With sweep set, the end gains 2π.
            angleRightHand = Math.PI - angleRightHand;
            angleLeftHand = Math.PI - angleLeftHand;
            if (nuy)
                angleLeftHand += Math.PI * 2;
            var x = Math.Cos(angleRightHand) * nut;
            var y = Math.Sin(angleRightHand) * nuu;
            Point2D point;
            double cosThetaOriginalEllipseRotation = Math.Cos(nuv);
            double sinThetaOriginalEllipseRotation = Math.Sin(nuv);
            point.X = -(cosThetaOriginalEllipseRotation * x + sinThetaOriginalEllipseRotation * y);
            point.Y = -(cosThetaOriginalEllipseRotation * y - sinThetaOriginalEllipseRotation * x);
            var direction = Math.Sign(angleLeftHand - angleRightHand);
            // The walk moves 0.15 radians per step toward the end. Continuing the example, from 2π
            // down to π it takes 21 steps, and the last step is clamped to π.
            var step = 0.15 * direction;
            while (direction != 0 && direction == Math.Sign(angleLeftHand - angleRightHand))
            {
                // The start point is added only when the caller has no points yet.
                if (!hasPoints)
                    points.Add(nus + point);
                hasPoints = true;
                angleRightHand += step;

                // A step that reaches or passes the end is clamped to the end angle, which also
                // ends the loop.
                if (direction != Math.Sign(angleLeftHand - angleRightHand))
                    angleRightHand = angleLeftHand;
                x = Math.Cos(angleRightHand) * nut;
                y = Math.Sin(angleRightHand) * nuu;
                point.X = -(cosThetaOriginalEllipseRotation * x + sinThetaOriginalEllipseRotation * y);
                point.Y = -(cosThetaOriginalEllipseRotation * y - sinThetaOriginalEllipseRotation * x);
                points.Add(nus + point);
            }
        }

        public override void AppendTo(List<PdfPage> pages, int alignment, int styleIndex)
        {
            var startAngle = nuw;
            var endAngle = nux;
            // With sweep set, the start and end angles are swapped before the arc shape is built.
            if (nuy)
            {
                startAngle = nux;
                endAngle = nuw;
            }

            var arc = new ArcShape(nus, nuv, nut, nuu, startAngle, endAngle, alignment,
                styleIndex);
            var shape = arc;
            pages.Add(shape);
        }
    }
}
