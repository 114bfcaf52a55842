/*
 * Turns stored path geometry into drawing elements: each segment class overrides Emit(elements,
 * index, layer) and appends what it builds to the shared element list. ArcPath converts an arc
 * given by start point, radii, rotation, large-arc and sweep flags and chord into centre-and-angle
 * form once, in its constructor; AppendArcPoints and Emit only read that state.
 * ShapeElementBuilder fixes its background contours at construction and hands them to a PathText
 * at emit time. PolygonClipper emits one PathElement for its contours, grouping them by
 * overlapping bounds when a stroke colour is set, and holds clipping helpers that work on point
 * lists and BoundingBox3 rectangles.
 */
using System;
using System.Collections.Generic;

internal sealed partial class DrawingExtractorV2
{
    /// <summary>
    /// An elliptical arc segment
    /// </summary>
    private sealed class ArcPath : SegmentBase
    {
        /// <summary>
        /// Centre of the ellipse, stored with the caller's Y sign; the angles below are in radians,
        /// measured in the Y-flipped frame the constructor works in.
        /// </summary>
        private Point2D2 _center;
        private double _radiusX;
        private double _radiusY;
        private double _rotation;
        private double _startAngle;
        private double _endAngle;
        private bool _sweep;

        public ArcPath(Point2D2 start, Point2D2 radii, double rotation, bool largeArc, bool sweep, Point2D2 chord, int layer) : base(layer)
        {
            // Y is negated on the inputs and negated back on _center at the end, so the angle
            // maths runs in a flipped frame while the stored centre matches the caller's
            // coordinates.
            start.Y *= -1d;
            chord.Y *= -1d;
            _rotation = rotation;
            _sweep = sweep;
            Point2D2 unit = chord.tlt;
            unit.ovx(-_rotation);
            // Scaling each axis by twice its radius lets the clamp below hold Atan2 and Asin
            // inside their valid input ranges even when the chord is too long for the radii.
            unit.X /= 2d * radii.X;
            unit.Y /= 2d * radii.Y;
            unit.X = Math.Max(-1d, Math.Min(1d, unit.X));
            unit.Y = Math.Max(-1d, Math.Min(1d, unit.Y));
            double angle = Math.Atan2(-unit.X, unit.Y);
            double angleOffset = Math.Asin(Math.Min(1d, unit.ovp()));
            // The two arcs split the full turn: with angle 0 and offset 0.5, the small arc runs
            // from -0.5 to 0.5 (1 rad) and the large one from about -2.64 to 2.64 (about 5.28
            // rad), together 2π.
            _startAngle = largeArc ? angle - Math.PI + angleOffset : angle - angleOffset;
            _endAngle = largeArc ? angle + Math.PI - angleOffset : angle + angleOffset;
            _radiusX = radii.X;
            _radiusY = radii.Y;
            // The start point lies on the ellipse at _startAngle, so subtracting that rotated
            // radius vector from it gives the centre.
            Point2D2 startVector = new Point2D2(radii.X * Math.Cos(_startAngle), radii.Y * Math.Sin(_startAngle));
            startVector.ovx(_rotation);
            _center = start - startVector;
            _center.Y *= -1d;
        }

        /// <summary>
        /// Draws the arc
        /// </summary>
        /// <param name="pointList">The list to fill with points</param>
        /// <param name="bReverse">Skip the first point?</param>
        public void AppendArcPoints(List<Point2D2> pointList, bool bReverse)
        {
            // The angles are mapped to π minus themselves, and a set sweep flag pushes the end a
            // full turn forward, which sets the walking direction below.
            double sAngle = _startAngle;
            double eAngle = _endAngle;
            sAngle = Math.PI - sAngle;
            eAngle = Math.PI - eAngle;
            if (_sweep) { eAngle += 2 * Math.PI; }
            double xx = Math.Cos(sAngle) * _radiusX;
            double yy = Math.Sin(sAngle) * _radiusY;
            double cosR = Math.Cos(_rotation);
            double sinR = Math.Sin(_rotation);
            Point2D2 vec = default(Point2D2);
            // Each point is the centre plus the negated, rotated ellipse offset for the current
            // angle.
            vec.X = -(cosR * xx + sinR * yy);
            vec.Y = -(cosR * yy - sinR * xx);
            // When start and end angles are equal the direction is 0, the loop never runs and not
            // even the first point is added.
            int direction = Math.Sign(eAngle - sAngle);
            double step = 0.15 * direction;
            // Walks in steps of 0.15 rad and clamps the last step onto the end angle: from 0 to
            // 0.4 the points fall at 0, 0.15, 0.3 and 0.4, and the loop stops once the remaining
            // difference is 0.
            while (direction != 0 && direction == Math.Sign(eAngle - sAngle))
            {
                if (bReverse == false)
                    pointList.Add(_center + vec);
                // Only the first point can be skipped; every later point is always added.
                bReverse = true;
                sAngle += step;
                if (direction != Math.Sign(eAngle - sAngle))
                    sAngle = eAngle;
                xx = Math.Cos(sAngle) * _radiusX;
                yy = Math.Sin(sAngle) * _radiusY;
                vec.X = -(cosR * xx + sinR * yy);
                vec.Y = -(cosR * yy - sinR * xx);
                pointList.Add(_center + vec);
            }
        }

        public override void Emit(List<Element2> elements, int index, int layer)
        {
            // With the sweep flag set, the angles are handed to ArcElement in swapped order.
            double testAngleStart = _startAngle;
            double testAngleEnd = _endAngle;
            if (_sweep)
            {
                testAngleStart = _endAngle;
                testAngleEnd = _startAngle;
            }
            elements.Add(new ArcElement(_center, _rotation, _radiusX, _radiusY, testAngleStart, testAngleEnd, index, layer));
        }
    }

    /// <summary>
    /// A text element with its background outline.
    /// </summary>
    public sealed class ShapeElementBuilder : SegmentBase
    {
        private string _text;
        private bool _reversed;
        private bool _mirrored;
        private bool _wrapped;
        private string _fontName;
        private Point2D2 _position;
        private float _width;
        private float _height;
        private float _scale;
        private int _layer;
        private PathText.ElementStyle _style;
        private byte[] _fontData;
        private int _fontIndex;
        private Boundary _boundary;
        private PathText.ContourGroup _background;

        /// <summary>
        /// Stores the text settings for Emit and builds the background contour group once, here.
        /// </summary>
        public ShapeElementBuilder(Point2D2 position, float width, float height, float scale, PathText.ElementStyle style, int layer, string text, bool reversed, bool mirrored, bool wrapped, string fontName, Boundary boundary, string fontFile, byte[] fontData, int fontIndex) : base(layer)
        {
            _text = text;
            _reversed = reversed;
            _mirrored = mirrored;
            _wrapped = wrapped;
            _fontName = fontName;
            _position = position;
            _width = width;
            _height = height;
            _scale = scale;
            _layer = layer;
            _style = style;
            _fontData = fontData;
            _fontIndex = fontIndex;
            _boundary = boundary;

            List<List<Point2D2>> backgroundTextPoints = new List<List<Point2D2>>();
            // A jrv box becomes one closed rectangle (five points, the first repeated) grown by 1
            // unit on every side; otherwise the jrw point lists are used as given, and with
            // neither the group has no contours.
            if (boundary.jrv != null)
            {
                BoundingBox3 rectExtractor = new BoundingBox3(new Point2D2(boundary.jrv.dxv.X - 1d, boundary.jrv.dxv.Y - 1d), new Point2D2(boundary.jrv.dxw.X + 1d, boundary.jrv.dxw.Y + 1d));
                backgroundTextPoints = new List<List<Point2D2>> {
                    new List<Point2D2> {
                        rectExtractor.dxv,
                        new Point2D2(rectExtractor.dxw.X, rectExtractor.dxv.Y),
                        rectExtractor.dxw,
                        new Point2D2(rectExtractor.dxv.X, rectExtractor.dxw.Y),
                        rectExtractor.dxv
                    }
                };
            }
            else if (boundary.jrw != null)
            {
                backgroundTextPoints = boundary.jrw;
            }
            _background = new PathText.ContourGroup(backgroundTextPoints, 0);
        }

        public override void Emit(List<Element2> elements, int index, int layer)
        {
            // The PathText is built with neutral flags and scale 1, and the stored Reversed,
            // Mirrored, Wrapped, Scale2 and background values are then set through properties; the
            // layer passed to Emit is used, not the stored _layer.
            var text = new PathText(_position, _width, _height, _style, index, _fontName, layer, _text, false, false, false, false, 1f, 0f, 0f, null);
            text.Reversed = _reversed;
            text.Mirrored = _mirrored;
            text.Wrapped = _wrapped;
            text.Scale2 = _scale;
            text.ContourSet = _background;
            elements.Add(text);
        }
    }

    /// <summary>
    /// A filled or stroked polygon
    /// </summary>
    public sealed partial class PolygonClipper : SegmentBase
    {
        public override void Emit(List<Element2> elements, int index, int layer)
        {
            // With no contours nothing is emitted at all.
            if (_contours.Count > 0)
            {
                List<ClipGroup> groups = new List<ClipGroup>();
                // Contours are grouped only for stroked polygons; otherwise all of them go to a
                // single emz call.
                if (_strokeColor.HasValue)
                {
                    groups = GroupContours(_contours);
                }
                // With only a fill colour the stroke takes the fill colour; with neither set it
                // gets the int default, 0.
                int strokeColor = _strokeColor.GetValueOrDefault();
                if (_fillColor.HasValue && !_strokeColor.HasValue)
                {
                    strokeColor = _fillColor.Value;
                }
                PathElement path = new PathElement(_fillColor.GetValueOrDefault(), strokeColor, _strokeWidth.GetValueOrDefault(), layer, _lineStyle, false, default(uint?));
                // The path's own emr and emp defaults are replaced only when a closed value is set
                // or dashes exist.
                path.emr = _closed.HasValue ? _closed.GetValueOrDefault() : path.emr;
                path.emp = _dashes.Count > 0 ? _dashes : path.emp;
                // Filled is false only when a stroke colour is set without a fill colour.
                bool filled = _fillColor.HasValue || !_fillColor.HasValue && !_strokeColor.HasValue;
                if (groups.Count > 0)
                {
                    for (int i = 0; i < groups.Count; i++)
                    {
                        // Each group goes to emz separately, all with the same filled and stroke
                        // flags.
                        path.emz(groups[i].Contours, filled, _strokeColor.HasValue);
                    }
                }
                else
                {
                    path.emz(_contours, filled, _strokeColor.HasValue);
                }
                elements.Add(path);
            }
        }

        /// <summary>
        /// Groups the contours whose bounds overlap.
        /// </summary>
        private List<ClipGroup> GroupContours(List<List<Point2D2>> contours)
        {
            // One box per contour, built point by point; list positions match the contour indexes.
            List<BoundingBox3> boxes = new List<BoundingBox3>();
            for (int i = 0; i < _contours.Count; i++)
            {
                BoundingBox3 box = new BoundingBox3();
                foreach (Point2D2 point in _contours[i])
                {
                    box.Expand(point);
                }
                boxes.Add(box);
            }
            List<ClipGroup> groups = new List<ClipGroup>();
            for (int i = 0; i < boxes.Count; i++)
            {
                bool merged = false;
                // A box joins the first existing group it overlaps and grows that group.
                // Groups are never merged with each other afterwards, so the result depends on
                // contour order.
                for (int j = 0; j < groups.Count; j++)
                {
                    // Example: boxes spanning x 0–2, 5–7 and 1–6 in that order give groups {0–2},
                    // {5–7}; the third joins the first group, which grows to 0–6 and now overlaps
                    // the second, yet both stay separate.
                    if (boxes[i].Intersects(groups[j].Bounds))
                    {
                        merged = true;
                        groups[j].Bounds.Expand(boxes[i].dxv);
                        groups[j].Bounds.Expand(boxes[i].dxw);
                        groups[j].Contours.Add(contours[i]);
                        break;
                    }
                }
                if (!merged)
                {
                    groups.Add(new ClipGroup(boxes[i], contours[i]));
                }
            }
            return groups;
        }

        /// <summary>
        /// Returns the box spanning every point of every contour.
        /// </summary>
        public BoundingBox3 FlattenPoints()
        {
            BoundingBox3 rectExtractor = new BoundingBox3();
            foreach (List<Point2D2> polygonFragment in _contours)
            {
                foreach (Point2D2 item in polygonFragment)
                {
                    rectExtractor.Expand(item);
                }
            }
            return rectExtractor;
        }

        /// <summary>
        /// Intersects each fragment with the inflated outline.
        /// </summary>
        private List<List<Point2D2>> ClipToOutline(List<List<Point2D2>> fragments, List<List<Point2D2>> outline)
        {
            // The outline is widened by 0.002 plus 0.6 times the stroke width, e.g. 0.602 for a
            // width of 1, so fragments along the stroked edge fall inside it.
            double toleranceTranslation = 0.002;
            if (_strokeWidth.HasValue)
            {
                toleranceTranslation += _strokeWidth.Value * 0.6;
            }
            PathIndex graphicsObject = new PathIndex(outline);
            PathIndex polygons = graphicsObject.eza(toleranceTranslation, 6, EndType.OpenButt, CornerStyle.Square);
            List<List<Point2D2>> polygonsTemporary = new List<List<Point2D2>>();
            // Each fragment is run against the widened outline on its own, and the resulting point
            // lists are appended in fragment order.
            foreach (List<Point2D2> item in fragments)
            {
                PathIndex item2 = new PathIndex(item);
                List<List<Point2D2>> clippingFragments = polygons.eyx(item2, 0, true, 6).eyu();
                polygonsTemporary.AddRange(clippingFragments);
            }
            return polygonsTemporary;
        }

        /// <summary>
        /// Clip the points of line to the inside of a rectangle.
        /// </summary>
        private List<Point2D2> cliping(List<Point2D2> inPoly, BoundingBox3 clip)
        {
            // Cohen–Sutherland outcode: bit 1 left of dxv.X, 2 right of dxw.X, 4 below dxv.Y, 8
            // above dxw.Y; 0 means inside.
            Func<double, double, BoundingBox3, int> computeOutCode = (x, y, r) =>
            {
                int code = 0;
                if (x < r.dxv.X)
                    code |= 1;
                else if (x > r.dxw.X)
                    code |= 2;
                if (y < r.dxv.Y)
                    code |= 4;
                else if (y > r.dxw.Y)
                    code |= 8;
                return code;
            };
            // The result holds two endpoints for each kept segment, so neighbouring segments
            // repeat their shared point and the list is not one continuous line; inputs with fewer
            // than two points give an empty list.
            List<Point2D2> splitPolygon = new List<Point2D2>();
            // Clip a continuous line
            for (int i = 0; i < inPoly.Count - 1; i++)
            {
                Point2D2 p1 = inPoly[i];
                Point2D2 p2 = inPoly[i + 1];
                double x1 = p1.X, x2 = p2.X;
                double y1 = p1.Y, y2 = p2.Y;
                int code1 = computeOutCode(x1, y1, clip);
                int code2 = computeOutCode(x2, y2, clip);
                bool addBack = false;
                while (true)
                {
                    // Both ends inside keeps the segment; a shared outside bit means it lies
                    // wholly off one side and is dropped.
                    if ((code1 | code2) == 0)
                    {
                        addBack = true;
                        break;
                    }
                    else if ((code1 & code2) > 0)
                        break;
                    double newX = 0, newY = 0;
                    // The endpoint that is outside is moved, the first one if both are, checking
                    // top, bottom, right, then left.
                    int maxOutCode = code1 > 0 ? code1 : code2;
                    if ((maxOutCode & 8) > 0) // top
                    {
                        newX = x1 + (x2 - x1) * (clip.dxw.Y - y1) / (y2 - y1); ;
                        newY = clip.dxw.Y;
                    }
                    else if ((maxOutCode & 4) > 0) // bottom
                    {
                        newX = x1 + (x2 - x1) * (clip.dxv.Y - y1) / (y2 - y1); ;
                        newY = clip.dxv.Y;
                    }
                    else if ((maxOutCode & 2) > 0) // right
                    {
                        newY = y1 + (y2 - y1) * (clip.dxw.X - x1) / (x2 - x1);
                        newX = clip.dxw.X;
                    }
                    else if ((maxOutCode & 1) > 0) // left
                    {
                        newY = y1 + (y2 - y1) * ((clip.dxv.X - x1) / (x2 - x1));
                        newX = clip.dxv.X;
                    }
                    // Example with clip 0–10 on both axes: (5,5) to (15,5) has codes 0 and 2, so
                    // the second point moves to (10,5), its code becomes 0, and the pair is kept.
                    if (maxOutCode == code1)
                    {
                        x1 = newX;
                        y1 = newY;
                        code1 = computeOutCode(x1, y1, clip);
                    }
                    else
                    {
                        x2 = newX;
                        y2 = newY;
                        code2 = computeOutCode(x2, y2, clip);
                    }
                }

                if (addBack)
                {
                    splitPolygon.Add(new Point2D2(x1, y1));
                    splitPolygon.Add(new Point2D2(x2, y2));
                }
            }
            return splitPolygon;
        }

        /// <summary>
        /// Contours whose bounds overlap, with their joint bounds.
        /// </summary>
        internal sealed class ClipGroup
        {
            public List<List<Point2D2>> Contours;
            public BoundingBox3 Bounds;

            /// <summary>
            /// Starts a group from one contour and its box; GroupContours then adds contours and
            /// grows Bounds.
            /// </summary>
            public ClipGroup(BoundingBox3 bounds, List<Point2D2> contour)
            {
                Contours = new List<List<Point2D2>>();
                Bounds = new BoundingBox3();
                Bounds = bounds;
                Contours.Add(contour);
            }
        }
    }
}
