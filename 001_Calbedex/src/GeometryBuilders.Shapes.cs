/*
 * Shape builders inside GeometryBuilders that each append layout elements to a shared list through
 * Emit(elements, layerIndex, penIndex). ArcBuilder turns an elliptical arc given by endpoints,
 * radii, rotation and large-arc/reversed flags into a center, radii and start/end angles. From
 * these it either emits an ArcShape or tessellates the arc into points. TextLabelBuilder stores
 * label attributes and builds a clip outline from the transform's bounds or subpaths. PathBuilder
 * emits one Outline2 from its Paths, grouping paths whose bounding boxes touch when a fill width
 * is set. It also offers helpers for overall bounds, offset-and-union buffering and rectangle
 * clipping of line segments.
 */
using System;
using System.Collections.Generic;

sealed internal partial class GeometryBuilders
{
    private sealed partial class ArcBuilder : Shape
    {
        public ArcBuilder(Point2D start, Point2D radii, double rotation, bool largeArc, bool reversed, Point2D end, int id) : base(id)
        {
            // Y is negated while the geometry is solved and negated back on Center at the end, so
            // the stored center is in the caller's orientation.
            start.Y *= -1;
            end.Y *= -1;
            Rotation = rotation;
            Reversed = reversed;
            Point2D local = end.Copy;
            // The end point is rotated into the ellipse's unrotated frame and scaled by twice each
            // radius. For a circle, an endpoint one full diameter away therefore has length 1.
            local.Rotate(-Rotation);
            local.X /= 2 * radii.X;
            local.Y /= 2 * radii.Y;
            // Each component is clamped to [-1,1], and the length to at most 1, so radii that are
            // too small give a half-angle of π/2 instead of Asin returning NaN.
            local.X = Math.Max(-1, Math.Min(1, local.X));
            local.Y = Math.Max(-1, Math.Min(1, local.Y));
            double middleAngle = Math.Atan2(-local.X, local.Y);
            double halfAngle = Math.Asin(Math.Min(1, local.Length()));
            // Get start and end angles in new computed space.
            StartAngle = largeArc ? middleAngle - Math.PI + halfAngle : middleAngle - halfAngle;
            EndAngle = largeArc ? middleAngle + Math.PI - halfAngle : middleAngle + halfAngle;
            RadiusX = radii.X;
            RadiusY = radii.Y;
            Point2D offset = new Point2D(radii.X * Math.Cos(StartAngle), radii.Y * Math.Sin(StartAngle));
            offset.Rotate(Rotation);
            // The center is the start point minus the rotated radius vector at StartAngle. In the
            // example the offset is (-1,0), so the center is (1,0), and the angle 0 then lands
            // exactly on (2,0).
            Center = start - offset;
            Center.Y *= -1;
        }

        public void AppendArcPoints(List<Point2D> points, bool started)
        {
            double angle = StartAngle;
            double endAngle = EndAngle;
            // Angles are mirrored through π before sampling to suit the negated offset formula
            // below. A reversed arc adds a full turn to the end angle so that it sweeps the other
            // way.
            angle = Math.PI - angle;
            endAngle = Math.PI - endAngle;
            if (Reversed)
            {
                endAngle += (Math.PI * 2);
            }
            double x = Math.Cos(angle) * RadiusX;
            double y = Math.Sin(angle) * RadiusY;
            double cos = Math.Cos(Rotation);
            double sin = Math.Sin(Rotation);
            Point2D offset = new Point2D
            {
                X = -(cos * x + sin * y),
                Y = -(cos * y - sin * x)
            };
            // A direction of 0 (start equals end) skips the loop, so nothing is added, not even
            // the start point.
            int direction = Math.Sign(endAngle - angle);
            // Points are sampled every 0.15 radians. Example: a 0.4-radian span gives points at
            // 0.15, 0.30 and then 0.4, because the step that would pass the end is clamped to
            // exactly endAngle.
            double step = 0.15 * direction;
            while (direction != 0 && direction == Math.Sign(endAngle - angle))
            {
                // The start point is added only when the caller has not already begun the
                // polyline, which avoids repeating a shared joint. Setting started only changes
                // the local copy.
                if (started == false)
                {
                    points.Add(Center + offset);
                }
                started = true;
                angle += step;
                if (direction != Math.Sign(endAngle - angle))
                {
                    angle = endAngle;
                }
                x = Math.Cos(angle) * RadiusX;
                y = Math.Sin(angle) * RadiusY;
                offset.X = -(cos * x + sin * y);
                offset.Y = -(cos * y - sin * x);
                points.Add(Center + offset);
            }
        }

        public override void Emit(List<LayoutElement> elements, int layerIndex, int penIndex)
        {
            double startAngle = StartAngle;
            double endAngle = EndAngle;
            // A reversed arc swaps its angles so that ArcShape receives them in drawing order.
            if (Reversed)
            {
                startAngle = EndAngle;
                endAngle = StartAngle;
            }
            elements.Add(new ArcShape(Center, Rotation, RadiusX, RadiusY, startAngle, endAngle, layerIndex, penIndex));
        }
    }

    public sealed partial class TextLabelBuilder : Shape
    {
        public TextLabelBuilder(Point2D position, float size, float angle, float scaleX, TextLabel.TextAlignment alignment, int id, string text, bool flipped, bool reversed, bool hidden, string font, Transform2 transform, string fontStyle, byte[] fontData, int fontIndex) : base(id)
        {
            this.Text = text;
            this.Flipped = flipped;
            this.Reversed = reversed;
            this.Hidden = hidden;
            this.Font = font;
            this.Position = position;
            this.Size = size;
            this.Angle = angle;
            this.ScaleX = scaleX;
            this.LabelId = id;
            this.Alignment = alignment;
            this.FontData = fontData;
            this.FontIndex = fontIndex;
            this.Transform = transform;
            List<List<Point2D>> clipPaths = new List<List<Point2D>>();
            if (transform.Bounds != null)
            {
                // Bounds take priority over subpaths. The box grows by one unit on every side and
                // becomes a closed five-point ring that repeats its first corner. With neither
                // bounds nor subpaths, the clip is an empty path list.
                Bounds expanded = new Bounds(new Point2D(transform.Bounds.Min.X - 1, transform.Bounds.Min.Y - 1), new Point2D(transform.Bounds.Max.X + 1, transform.Bounds.Max.Y + 1));
                clipPaths = new List<List<Point2D>> { new List<Point2D> { expanded.Min, new Point2D(expanded.Max.X, expanded.Min.Y), expanded.Max, new Point2D(expanded.Min.X, expanded.Max.Y), expanded.Min } };
            }
            else if (transform.Subpaths != null)
            {
                clipPaths = transform.Subpaths;
            }
            this.Clip = new TextLabel.PathSet(clipPaths, 0);
        }

        public override void Emit(List<LayoutElement> elements, int layerIndex, int penIndex)
        {
            // The constructor gets placeholder flags and scale. The builder's Flipped, Reversed,
            // Hidden and ScaleX values are set right after, and its FontData, FontIndex, Transform
            // and LabelId are not passed to the label.
            var label = new TextLabel(Position, Size, Angle, Alignment, layerIndex, Font, penIndex, Text, false, false, false, false, 1f, 0f, 0f, null);
            label.IsFlipped = Flipped;
            label.IsReversed = Reversed;
            label.IsHidden = Hidden;
            label.ScaleX = ScaleX;
            label.Outline = Clip;
            elements.Add(label);
        }
    }

    public sealed partial class PathBuilder : Shape
    {
        public override void Emit(List<LayoutElement> elements, int layerIndex, int penIndex)
        {
            bool hasBorders = Paths.Count > 0; // Allow construction with no border.
            if (!hasBorders)
            {
                return;
            }

            // Grouping happens only when a fill width is set; stroke-only paths are added in a
            // single AddContours call.
            List<ClipGroup> groups = new List<ClipGroup>();
            if (FillWidth.HasValue)
            {
                groups = GroupConnectedPolylines(Paths);
            }
            int fillWidth = FillWidth.GetValueOrDefault();
            // When only a stroke is set, its width also serves as the fill width; with neither
            // set, the fill width is 0. Example: StrokeWidth 3 and no FillWidth give fillWidth 3,
            // stroke on and fill off.
            if (StrokeWidth.HasValue && !FillWidth.HasValue)
            {
                fillWidth = StrokeWidth.Value;
            }
            Outline2 polyline = new Outline2(StrokeWidth.GetValueOrDefault(), fillWidth, Weight.GetValueOrDefault(), penIndex, Style, false, default(uint?));
            // A null ShowEnds and an empty ControlPoints list both leave Outline2's own defaults
            // in place.
            polyline.ShowEnds = this.ShowEnds ?? polyline.ShowEnds;
            polyline.ControlPoints = ControlPoints.Count > 0 ? ControlPoints : polyline.ControlPoints;
            int i;
            if (groups.Count > 0)
            {
                for (i = 0; i < groups.Count; i++)
                {
                    // A path is stroked when it has a stroke width or when neither width is set,
                    // and filled only when FillWidth is set. Each group is added as its own set of
                    // contours.
                    polyline.AddContours(groups[i].Paths, StrokeWidth.HasValue || (!StrokeWidth.HasValue && !FillWidth.HasValue), FillWidth.HasValue);
                }
            }
            else
            {
                polyline.AddContours(Paths, StrokeWidth.HasValue || (!StrokeWidth.HasValue && !FillWidth.HasValue), FillWidth.HasValue);
            }

            elements.Add(polyline);
        }

        private List<ClipGroup> GroupConnectedPolylines(List<List<Point2D>> polylines)
        {
            List<Bounds> boxes = new List<Bounds>();
            // One bounding box is built per path, and each box is tested only against the combined
            // boxes of the groups made so far. Example: if A's box touches B's and C touches
            // neither, the groups are {A,B} and {C}.
            for (int i = 0; i < Paths.Count; i++)
            {
                Bounds box = new Bounds();
                foreach (Point2D point in Paths[i])
                {
                    box.Include(point);
                }
                boxes.Add(box);
            }

            List<ClipGroup> groups = new List<ClipGroup>();
            for (int i = 0; i < boxes.Count; i++)
            {
                bool found = false;
                // A path joins only the first group its box touches, so it is added once,
                // and groups that later overlap are not merged.
                for (int e = 0; e < groups.Count; e++)
                {
                    if (boxes[i].Intersects(groups[e].Bounds))
                    {
                        found = true;
                        // The group's box grows to cover the joined path, so later paths can also
                        // join by touching any earlier member.
                        groups[e].Bounds.Include(boxes[i].Min);
                        groups[e].Bounds.Include(boxes[i].Max);
                        groups[e].Paths.Add(polylines[i]);
                        break;
                    }
                }
                if (!found)
                {
                    groups.Add(new ClipGroup(boxes[i], polylines[i]));
                }
            }
            return groups;
        }

        public Bounds CollectAllPoints()
        {
            // With no paths or points, this returns a freshly constructed Bounds.
            Bounds bounds = new Bounds();
            foreach (List<Point2D> path in Paths)
            {
                foreach (Point2D point in path)
                {
                    bounds.Include(point);
                }
            }
            return bounds;
        }

        private List<List<Point2D>> BufferPaths(List<List<Point2D>> polyPieces, List<List<Point2D>> borders)
        {
            // The offset distance is 0.002 plus 0.6 times the weight; a weight of 1 gives 0.602.
            double toUse = 0.002;
            if (Weight.HasValue)
            {
                toUse += (double)Weight.Value * 0.6;
            }
            PolygonSet border = new PolygonSet(borders);
            PolygonSet buffered = border.Offset(toUse, 6, JoinType.Miter, EndType.ClosedPolygon);
            List<List<Point2D>> result = new List<List<Point2D>>();

            // Each piece is unioned separately with the whole buffered border, and the results are
            // concatenated. The border shapes therefore appear once for every piece.
            foreach (List<Point2D> points in polyPieces)
            {
                PolygonSet piece = new PolygonSet(points);
                List<List<Point2D>> united = buffered.Union(piece, 0, true, 6).ToNestedPoints();
                result.AddRange(united);
            }
            return result;
        }

        private List<Point2D> ClipPolyline(List<Point2D> points, Bounds bounds)
        {
            // Outcodes mark a point as left (1), right (2), below (4) or above (8) of the box. A
            // code of 0 means the point is inside.
            Func<double, double, Bounds, int> func = (x, y, box) =>
            {
                int code = 0;
                if (x < box.Min.X)
                {
                    code |= 1;
                }
                else if (x > box.Max.X)
                {
                    code |= 2;
                }
                if (y < box.Min.Y)
                {
                    code |= 4;
                }
                else if (y > box.Max.Y)
                {
                    code |= 8;
                }
                return code;
            };
            List<Point2D> results = new List<Point2D>();

            // Each segment is clipped on its own, and an accepted one adds two points. The result
            // is a list of segment pairs rather than a continuous polyline, and fewer than two
            // input points give an empty list.
            for (int i = 0; i < points.Count - 1; i++)
            {
                Point2D first = points[i];
                Point2D second = points[i + 1];

                double x1 = first.X;
                double x2 = second.X;
                double y1 = first.Y;
                double y2 = second.Y;
                int code1 = func(x1, y1, bounds);
                int code2 = func(x2, y2, bounds);

                bool accepted = false;
                while (true)
                {
                    if ((code1 | code2) == 0)
                    {
                        // This line is completely contained to the boundary.
                        accepted = true;
                        break;
                    }
                    else if ((code1 & code2) > 0)
                    {
                        // Don't do anything because it doesn't intersect bounds.
                        break;
                    }

                    double x = 0;
                    double y = 0;

                    // The endpoint that lies outside is moved onto the box edge it crosses, and
                    // its outcode is recomputed, until the segment is accepted or rejected.
                    // Example: a box from 0 to 10 and a segment from (-5,5) to (5,5) gives a
                    // left-edge cut at (0,5), and the segment is accepted as (0,5)-(5,5).
                    int outsideBounds = (code1 > 0) ? code1 : code2;

                    if ((outsideBounds & 8) > 0) // point is above the clip rectangle
                    {
                        x = x1 + (x2 - x1) * (bounds.Max.Y - y1) / (y2 - y1);
                        y = bounds.Max.Y;
                    }
                    else if ((outsideBounds & 4) > 0) // point is below the clip rectangle
                    {
                        x = x1 + (x2 - x1) * (bounds.Min.Y - y1) / (y2 - y1);
                        y = bounds.Min.Y;
                    }
                    else if ((outsideBounds & 2) > 0) // point is to the right of clip rectangle
                    {
                        y = y1 + (y2 - y1) * (bounds.Max.X - x1) / (x2 - x1);
                        x = bounds.Max.X;
                    }
                    else if ((outsideBounds & 1) > 0) // point is to the left of clip rectangle
                    {
                        y = y1 + (y2 - y1) * ((bounds.Min.X - x1) / (x2 - x1));
                        x = bounds.Min.X;
                    }

                    if (outsideBounds == code1)
                    {
                        x1 = x;
                        y1 = y;
                        code1 = func(x1, y1, bounds);
                    }
                    else
                    {
                        x2 = x;
                        y2 = y;
                        code2 = func(x2, y2, bounds);
                    }
                }
                if (accepted)
                {
                    results.Add(new Point2D(x1, y1));
                    results.Add(new Point2D(x2, y2));
                }
            }
            return results;
        }

        internal sealed partial class ClipGroup
        {
            public ClipGroup(Bounds bounds, List<Point2D> path)
            {
                // A group starts with a single path, and its box grows later as other paths join
                // it.
                Paths = new List<List<Point2D>>();
                Bounds = bounds;
                Paths.Add(path);
            }
        }
    }
}
