/*
 * Turns parsed sketch shapes into drawable elements. Each nested class derives from ShapeNode, and
 * its AppendTo override adds one element built from its own state to a caller's list. LineSketch
 * wraps text with an outline taken from a rectangle or polygon source. ArcSketch solves an
 * elliptical arc's center and angles from a point, radii and chord. RegionSketch emits a path
 * shape from its contours and groups contours with overlapping bounds when a stroke color is set.
 */
using System;
using System.Collections.Generic;

internal sealed partial class SketchPrimitives
{
    public sealed partial class LineSketch : ShapeNode
    {
        /// <summary>
        /// Stores every argument, then derives Layout from the source. Bounds takes priority over
        /// Polygons and becomes a rectangle, and an empty outline list is used when neither is set.
        /// </summary>
        public LineSketch(Vector2 pos, float lw, float sz, float ht, PathLabel.Alignment2 stl, int _typeId, string label, bool visible, bool locked, bool isFixed, string text, ShapeSource fr, string b64_wheelImg, byte[] data, int group) : base(_typeId)
        {
            Label = label;
            Visible = visible;
            Locked = locked;
            Fixed = isFixed;
            Text = text;
            Position = pos;
            Width = lw;
            Size = sz;
            Scale = ht;
            ElementTypeId = _typeId;
            Alignment = stl;
            Data = data;
            Group = group;
            Source = fr;

            var pl = new List<List<Vector2>>();
            if (fr.Bounds != null)   // then its a rect
            {
                // Grows the box by 1 unit per side, so bounds (0,0)-(10,4) give an outline from
                // (-1,-1) to (11,5).
                BoundingBox2 ep_envelope = new BoundingBox2(new Vector2(fr.Bounds.Min.X - 1, fr.Bounds.Min.Y - 1), new Vector2(fr.Bounds.Max.X + 1, fr.Bounds.Max.Y + 1));
                // The ring runs through the four corners and repeats the first to close itself.
                pl = new List<List<Vector2>>() {
                    new List<Vector2>(){ ep_envelope.Min,
                        new Vector2(ep_envelope.Max.X, ep_envelope.Min.Y),
                        ep_envelope.Max,
                        new Vector2(ep_envelope.Min.X, ep_envelope.Max.Y),
                        ep_envelope.Min }
                    };
            }
            else if (fr.Polygons != null)  // then its polys
            {
                pl = fr.Polygons;
            }
            Layout = new PathLabel.PathGroup(pl, 0);

        }

        public override void AppendTo(List<ElementBase> e, int _objectId, int _openId)
        {
            // The label is built with fixed default flags, and the stored visibility, lock, fixed,
            // scale and Layout values are assigned afterwards.
            var ln = new PathLabel(Position, Width, Size, Alignment, _objectId, Text, _openId, Label, false, false, false, false, 1.0f, 0f, 0f, null);
            ln.IsVisible = Visible;
            ln.IsLocked = Locked;
            ln.IsFixed = Fixed;
            ln.Scale2 = Scale;
            ln.Layout = Layout;
            e.Add(ln);
        }
    }

    private sealed partial class ArcSketch : ShapeNode
    {
        /// <summary>
        /// As used here, start is a point on the arc, end holds the X and Y radii, theta is the
        /// rotation and flr spans the arc. Y is negated on entry and on the result so the math runs
        /// in a flipped frame.
        /// </summary>
        public ArcSketch(Vector2 start, Vector2 end, double theta, bool reverse, bool flip, Vector2 flr, int _typeId) : base(_typeId)
        {
            start.Y *= -1;
            flr.Y *= -1;
            this.Rotation = theta;
            this.Sweep = flip;
            // Unrotating flr and dividing it by twice each radius maps it onto a unit circle,
            // where its length is the sine of half the swept angle; clamping keeps Asin in range.
            Vector2 i2 = flr.Copy;
            i2.Rotate(-Rotation);
            i2.X /= (2 * end.X);
            i2.Y /= (2 * end.Y);
            i2.X = Math.Max(-1, Math.Min(1, i2.X));
            i2.Y = Math.Max(-1, Math.Min(1, i2.Y));
            // With zero rotation, radii (1,1) and flr (2,0), i2 is (1,0), atn is -π/2 and alp is
            // π/2, so a non-reversed arc runs from -π to 0.
            double atn = Math.Atan2(-i2.X, i2.Y);
            double alp = Math.Asin(Math.Min(1, i2.Length()));
            this.StartAngle = reverse ? (atn - Math.PI + alp) : atn - alp;
            this.EndAngle = reverse ? (atn + Math.PI - alp) : atn + alp;
            RadiusX = end.X; RadiusY = end.Y;
            // Subtracting the ellipse point at StartAngle from start makes the arc pass through
            // start.
            Vector2 rot = new Vector2(end.X * Math.Cos(StartAngle), end.Y * Math.Sin(StartAngle));
            rot.Rotate(Rotation);
            Center = start - rot;
            Center.Y *= -1;
        }

        /// <summary>
        /// Appends arc points to e in 0.15-radian steps, with the last step clamped to the end
        /// angle. The first point is added only when o is false, so chained arcs can skip a shared
        /// point. Equal angles add nothing.
        /// </summary>
        public void EmitArcPoints(List<Vector2> e, bool o)
        {
            double start = StartAngle;
            double end = EndAngle;
            start = Math.PI - start;
            end = Math.PI - end;
            // With Sweep set, the end is pushed a full turn further.
            if (Sweep) end += (2 * Math.PI);
            double ix = Math.Cos(start) * RadiusX;
            double iy = Math.Sin(start) * RadiusY;
            double m = Math.Cos(Rotation); double n = Math.Sin(Rotation);
            Vector2 p = new Vector2(-(m * ix + n * iy), -(m * iy - n * ix));
            // The step takes the span's sign, so the walk runs either way. A span of π takes 21
            // steps, the last cut to about 0.14, giving 21 points plus the optional start.
            int sign = Math.Sign(end - start);
            double inc = 0.15 * sign;
            while (sign != 0 && sign == Math.Sign(end - start))
            {
                if (!o) e.Add(Center + p);
                o = true;
                start += inc;
                // On overshoot, start snaps to end, which zeroes the span and ends the loop after
                // this point.
                if (sign != Math.Sign(end - start)) start = end;
                ix = Math.Cos(start) * RadiusX;
                iy = Math.Sin(start) * RadiusY;
                p = new Vector2(-(m * ix + n * iy), -(m * iy - n * ix));
                e.Add(Center + p);
            }
        }

        public override void AppendTo(List<ElementBase> cs, int _objectId, int _openId)
        {
            double srt = StartAngle; double end = EndAngle;
            if (Sweep) { srt = EndAngle; end = StartAngle; }
            cs.Add(new EllipticalArc(Center, Rotation, RadiusX, RadiusY, srt, end, _objectId, _openId));
        }
    }

    public sealed partial class RegionSketch : ShapeNode
    {
        public override void AppendTo(List<ElementBase> cs, int _objectId, int _openId)
        {
            if (Contours.Count > 0)
            {
                var rs = new List<BoundsGroup>();
                // Only stroked regions are grouped; otherwise all contours go in one call below.
                if (StrokeColor != null) rs = GroupOverlapping(Contours);

                // Passes the stroke color, or else the fill color, or else 0.
                int thck = StrokeColor ?? FillColor ?? 0;
                PathShape e = new PathShape(FillColor ?? 0, thck, LineWidth ?? 0, _openId, LayerId, false, null);
                e.Enabled = Enabled ?? e.Enabled;
                e.Handles = Handles.Count > 0 ? Handles : e.Handles;
                if (rs.Count > 0)
                {
                    for (int f = 0; f < rs.Count; f++)
                    {
                        // Fill is requested unless only a stroke color is set; stroke is requested
                        // only when a stroke color exists.
                        e.AddContours(rs[f].Contours, FillColor != null || FillColor == null && StrokeColor == null, StrokeColor != null);
                    }
                }
                else
                {
                    e.AddContours(Contours, FillColor != null || FillColor == null && StrokeColor == null, StrokeColor != null);
                }
                cs.Add(e);
            }
        }
        /// <summary>
        /// Boxes each contour and adds it to each existing group whose bounds it intersects,
        /// growing those bounds. A contour touching no group starts its own. Groups never merge, so
        /// results depend on order. Boxes come from Contours and outlines from els, which must
        /// match by index.
        /// </summary>
        private List<BoundsGroup> GroupOverlapping(List<List<Vector2>> els)
        {
            var secs = new List<BoundingBox2>();
            for (int i = 0; i < Contours.Count; i++)
            {
                var rp = new BoundingBox2();
                foreach(var j in Contours[i]) rp.Extend(j);
                secs.Add(rp);
            }
            var cpls = new List<BoundsGroup>();
            for (int i = 0; i < secs.Count; i++)
            {
                bool mc = false;
                for (int j = 0; j < cpls.Count; j++)
                {
                    if (secs[i].Intersects(cpls[j].Bounds))
                    {
                        mc = true;
                        cpls[j].Bounds.Extend(secs[i].Min);
                        cpls[j].Bounds.Extend(secs[i].Max);
                        cpls[j].Contours.Add(els[i]);
                    }
                }
                if (!mc)
                {
                    cpls.Add(new BoundsGroup(secs[i], els[i]));
                }
            }
            return cpls;
        }
        /// <summary>
        /// The rect enveloping everything.
        /// </summary>
        public BoundingBox2 GetPointBounds()
        {
            // Extends an empty box by every point of every contour.
            var rp = new BoundingBox2();
            foreach (var i in Contours) foreach (var j in i) rp.Extend(j);
            return rp;
        }
        private List<List<Vector2>> OffsetContours(List<List<Vector2>> src, List<List<Vector2>> endPoints)
        {
            // The offset is 0.002 plus 0.6 times LineWidth, so a width of 1 gives 0.602.
            double offset = 0.002;
            if (LineWidth != null) offset += (double)LineWidth * 0.6;
            // Offsets endPoints with mitered joins, then unions each src contour separately with
            // the whole offset shape and collects every resulting point list.
            var u = new PathSet(endPoints);
            var off = u.Offset(offset,
                6,
                OffsetJoin.Miter,
                CornerStyle.Closed);
            var dest = new List<List<Vector2>>();
            foreach (var i in src)
            {
                var ogr = new PathSet(i);
                var sols = off.Union(ogr, 0, true, 6).ToPointLists();
                dest.AddRange(sols);

            }
            return dest;
        }
        /// <summary>
        /// Clips each consecutive point pair against o using outcodes: 1 left, 2 right, 4 below
        /// Min.Y, 8 above Max.Y. Survivors are returned as separate start/end pairs, and fewer than
        /// two points yield an empty list.
        /// </summary>
        private List<Vector2> ClipSegments(List<Vector2> e, BoundingBox2 o)
        {
            double x0 = 0; double y0 = 0; double x1 = 0; double y1 = 0;
            Func<double, double, BoundingBox2, int> computeOutCode = (px, py, x) =>
            {
                int code = 0;
                if (px < x.Min.X) code |= 1;
                else if (px > x.Max.X) code |= 2;
                if (py < x.Min.Y) code |= 4;
                else if (py > x.Max.Y) code |= 8;
                return code;
            };
            var dd = new List<Vector2>();
            for (int i = 0; i < e.Count - 1; i++)
            {
                Vector2 p0 = e[i]; Vector2 p1 = e[i + 1];
                x0 = p0.X; x1 = p1.X; y0 = p0.Y; y1 = p1.Y; var outcode0 = computeOutCode(x0, y0, o); var outcode1 = computeOutCode(x1, y1, o);
                bool mc = false;
                while (true)
                {
                    if ((outcode0 | outcode1) == 0)
                    {
                        // bitwise OR is 0: both points inside the box; trivially accept and exit loop
                        mc = true;
                        break;
                    }
                    else if ((outcode0 & outcode1) != 0)
                    {
                        break;
                    }
                    double x = 0; double y = 0;
                    // For box (0,0)-(10,10) and segment (-5,5)→(5,5), outcode0 is 1, the left edge
                    // gives (0,5), and (0,5)→(5,5) is accepted.
                    int outcodeOut = outcode0 > 0 ? outcode0 : outcode1;
                    if ((outcodeOut & 8) > 0)
                    {
                        x = x0 + (x1 - x0) * (o.Max.Y - y0) / (y1 - y0);
                        y = o.Max.Y;
                    }
                    else if ((outcodeOut & 4) > 0)
                    {
                        x = x0 + (x1 - x0) * (o.Min.Y - y0) / (y1 - y0);
                        y = o.Min.Y;
                    }
                    else if ((outcodeOut & 2) > 0)
                    {
                        y = y0 + (y1 - y0) * (o.Max.X - x0) / (x1 - x0);
                        x = o.Max.X;
                    }
                    else if ((outcodeOut & 1) > 0)
                    {
                        y = y0 + (y1 - y0) * ((o.Min.X - x0) / (x1 - x0));
                        x = o.Min.X;
                    }
                    if (outcodeOut == outcode0)
                    {
                        x0 = x; y0 = y;
                        outcode0 = computeOutCode(x0, y0, o);
                    }
                    else
                    {
                        x1 = x; y1 = y;
                        outcode1 = computeOutCode(x1, y1, o);
                    }
                }
                if (mc)
                {
                    dd.Add(new Vector2(x0, y0));
                    dd.Add(new Vector2(x1, y1));
                }
            }
            return dd;
        }

        internal sealed partial class BoundsGroup
        {
            /// <summary>
            /// A container for sections covered by more
            /// than one outline.
            /// </summary>
            public BoundsGroup(BoundingBox2 bounds, List<Vector2> outline)
            {
                // Each group starts with the one outline whose box seeds its bounds.
                Contours = new List<List<Vector2>>();
                Bounds = new BoundingBox2();
                Bounds = bounds;
                Contours.Add(outline);
            }
        }
    }
}
