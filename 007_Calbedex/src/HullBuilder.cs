/*
 * Builds outlines from 2D points: a gift-wrapping convex hull, a concave outline that follows line
 * segments, and a joiner that chains segments into polylines. Segment input is a flat list where
 * entries 2k and 2k+1 are the two ends of one segment. ConcaveHull first wraps every segment
 * endpoint in a convex hull. Then, for each hull edge that is not itself a segment, it walks
 * inward along the segments, taking the rightmost turn at each hit, and keeps that walk when it
 * reaches the next hull vertex. JoinSegments shares only the segment layout with the hull code.
 */
using System;
using System.Collections.Generic;

internal sealed class HullBuilder
{
    /// <summary>
    /// The root is the first point with the smallest Y, because strict &lt; keeps the earliest of
    /// equal values, and a lowest point always lies on the hull. The list must be non-empty,
    /// because points[0] is read.
    /// </summary>
    public static List<Vector2> ConvexHull(List<Vector2> points, double precision)
    {
        int lowestIndex = 0;
        int i = 1;
        while (i < points.Count)
        {
            bool isLower = points[i].Y < points[lowestIndex].Y;
            if (isLower)
            {
                lowestIndex = i;
            }
            i++;
        }
        return HullBuilder.ConvexHull(points, lowestIndex, precision);
    }

    /// <summary>
    /// Gift wrapping starts heading along +X and at each vertex picks the point whose direction has
    /// the largest cosine with the current heading, so the hull turns counterclockwise. For
    /// example, with (0,0),(2,0),(2,2),(0,2),(1,1) the walk goes (0,0),(2,0),(2,2),(0,2), then
    /// picks (0,0) again and closes; (1,1) is never chosen.
    /// </summary>
    private static List<Vector2> ConvexHull(List<Vector2> points, int startRootPointIndex, double precision)
    {
        Vector2 current = points[startRootPointIndex];
        Vector2 direction = new Vector2(1.0, 0.0);
        List<Vector2> hull = new List<Vector2>();
        // Caps the hull at points.Count vertices, so degenerate input cannot loop forever.
        while (hull.Count < points.Count)
        {
            hull.Add(current);
            Vector2 next = default(Vector2);
            double bestCosine = double.MinValue;
            foreach (Vector2 candidate in points)
            {
                Vector2 offset = candidate - current;
                double length = offset.Length();
                // Points within precision of current are skipped, including current itself,
                // because their direction is undefined.
                bool tooClose = length < precision;
                if (!tooClose)
                {
                    // The cosine of the angle between the offset and the heading; the largest
                    // value means the smallest left turn, and ties keep the earlier point in the
                    // list.
                    double cosine = offset.Dot(direction) / length;
                    bool isBetter = cosine > bestCosine;
                    if (isBetter)
                    {
                        bestCosine = cosine;
                        next = candidate;
                    }
                }
            }
            bool noCandidate = bestCosine < double.MinValue;
            if (noCandidate)
            {
                break;
            }
            // The hull is closed when the chosen point is the start again.
            bool isClosed = next.DistanceTo(hull[0]) < precision;
            if (isClosed)
            {
                break;
            }
            // Stops when turning straight back to the start is, within precision, at least as good
            // as the best candidate, so the walk does not pass the start on a collinear or
            // near-duplicate point. This is skipped for the first vertex, where current is the
            // start.
            bool passesStart = hull.Count > 1 && Vector2.Normalized(hull[0] - current).Dot(direction) >= bestCosine - precision;
            if (passesStart)
            {
                break;
            }
            // The heading becomes the unit vector of the edge just taken, so the next cosines
            // measure the turn relative to it.
            direction = Vector2.Normalized(next - current);
            current = next;
        }
        return hull;
    }

    /// <summary>
    /// An empty boundary gives an empty list, and a hull with fewer than three vertices is returned
    /// unchanged. Otherwise hull edges that match a segment are kept, and the other edges are
    /// replaced by a walk along the segments.
    /// </summary>
    public static List<Vector2> ConcaveHull(List<Vector2> boundary)
    {
        bool isEmpty = boundary.Count == 0;
        List<Vector2> result;
        if (isEmpty)
        {
            result = new List<Vector2>();
        }
        else
        {
            BoundingBox2 box = new BoundingBox2();
            int lowestIndex = 0;
            int i = 1;
            while (i < boundary.Count)
            {
                box.Expand(boundary[i]);
                bool isLower = boundary[i].Y < boundary[lowestIndex].Y;
                if (isLower)
                {
                    lowestIndex = i;
                }
                i++;
            }
            // Step is 0.5% of the larger of the X and Y differences between the box's lwx and lww
            // points, and tolerance is 5% of step. For example, differences of 200 and 100 give
            // step 1.0 and tolerance 0.05.
            double step = Math.Max(box.lwx.X - box.lww.X, box.lwx.Y - box.lww.Y) * 0.005;
            double tolerance = step * 0.05;
            // Hull vertices are elements of boundary itself, so the exact == comparisons against
            // segment endpoints below can match.
            List<Vector2> hull = HullBuilder.ConvexHull(boundary, lowestIndex, 1E-05);
            bool tooSmall = hull.Count < 3;
            if (tooSmall)
            {
                result = hull;
            }
            else
            {
                List<Vector2> outline = new List<Vector2>();
                for (int j = 0; j < hull.Count; j++)
                {
                    Vector2 current = hull[j];
                    // For j = 0 the previous vertex wraps to the last hull vertex; the edge being
                    // tested runs from hull[j] to hull[(j+1) % Count].
                    Vector2 previous = hull[(j - 1 + hull.Count) % hull.Count];
                    bool isBoundaryEdge = false;
                    // An edge counts as a boundary edge if some segment joins the same two points
                    // in either order.
                    for (int k = 0; k < boundary.Count; k += 2)
                    {
                        bool forward = boundary[k] == current && boundary[k + 1] == hull[(j + 1) % hull.Count];
                        bool backward = boundary[k + 1] == current && boundary[k] == hull[(j + 1) % hull.Count];
                        bool matches = forward || backward;
                        if (matches)
                        {
                            isBoundaryEdge = true;
                            break;
                        }
                    }
                    if (isBoundaryEdge)
                    {
                        outline.Add(current);
                    }
                    else
                    {
                        List<Vector2> detour = new List<Vector2>();
                        bool followed = false;
                        // The walk is capped at boundary.Count points so that it stays bounded.
                        while (detour.Count < boundary.Count)
                        {
                            Vector2 nextPoint = new Vector2(0.0, 0.0);
                            Vector2 nextEnd = nextPoint;
                            Vector2 start = previous;
                            Vector2 end = current;
                            // The probe ray runs from previous through current and extends one
                            // step past current, so segments that start just beyond the vertex are
                            // still found; min and max form its axis-aligned box.
                            Vector2 direction = current - previous;
                            Vector2 extension = Vector2.Normalized(direction) * step;
                            end += extension;
                            Vector2 min = start;
                            Vector2 max = start;
                            bool endLeft = end.X < start.X;
                            if (endLeft)
                            {
                                min.X = end.X;
                            }
                            else
                            {
                                max.X = end.X;
                            }
                            bool endBelow = end.Y < start.Y;
                            if (endBelow)
                            {
                                min.Y = end.Y;
                            }
                            else
                            {
                                max.Y = end.Y;
                            }
                            double nearestDistance = double.MaxValue;
                            double smallestAngle = double.MaxValue;
                            for (int l = 0; l < boundary.Count; l += 2)
                            {
                                Vector2 segmentStart = boundary[l];
                                Vector2 segmentEnd = boundary[l + 1];
                                double startDistance = segmentStart.DistanceTo(current);
                                double endDistance = segmentEnd.DistanceTo(current);
                                Vector2 hit;
                                // A segment endpoint within step of current is taken as the hit
                                // directly, using the nearer endpoint, so walks snap onto shared
                                // joints instead of relying on intersection math.
                                bool nearStart = startDistance < endDistance && startDistance < step;
                                if (nearStart)
                                {
                                    hit = segmentStart;
                                }
                                else
                                {
                                    bool nearEnd = endDistance < step;
                                    if (nearEnd)
                                    {
                                        hit = segmentEnd;
                                    }
                                    else
                                    {
                                        // Otherwise the segment is lengthened by step at both
                                        // ends, and it is rejected early if its box does not
                                        // overlap the ray's box.
                                        Vector2 segmentExtension = Vector2.Normalized(segmentEnd - segmentStart) * step;
                                        segmentStart -= segmentExtension;
                                        segmentEnd += segmentExtension;
                                        Vector2 segmentMin = segmentStart;
                                        Vector2 segmentMax = segmentStart;
                                        bool segmentLeft = segmentEnd.X < segmentStart.X;
                                        if (segmentLeft)
                                        {
                                            segmentMin.X = segmentEnd.X;
                                        }
                                        else
                                        {
                                            segmentMax.X = segmentEnd.X;
                                        }
                                        bool segmentBelow = segmentEnd.Y < segmentStart.Y;
                                        if (segmentBelow)
                                        {
                                            segmentMin.Y = segmentEnd.Y;
                                        }
                                        else
                                        {
                                            segmentMax.Y = segmentEnd.Y;
                                        }
                                        bool outside = segmentMax.X < min.X || segmentMax.Y < min.Y || segmentMin.Y > max.Y || segmentMin.X > max.X;
                                        if (outside)
                                        {
                                            continue;
                                        }
                                        // This is the intersection of the two infinite lines. The
                                        // dot-product tests then keep it only if it lies between
                                        // the extended ends of both the ray and the segment.
                                        hit = PolygonGeometry.IntersectLines(previous, current, boundary[l], boundary[l + 1]);
                                        bool offSegment = Vector2.Dot(direction, hit - start) < 0.0 || Vector2.Dot(direction, hit - end) > 0.0 || Vector2.Dot(segmentEnd - segmentStart, hit - segmentStart) < 0.0 || Vector2.Dot(segmentEnd - segmentStart, hit - segmentEnd) > 0.0;
                                        if (offSegment)
                                        {
                                            continue;
                                        }
                                    }
                                }
                                Vector2 offset = hit - previous;
                                double distance = offset.Length();
                                // A hit within tolerance of previous is the point just left, so it
                                // is ignored; the exception is a hit exactly at current.
                                bool usable = distance > tolerance || hit == current;
                                if (usable)
                                {
                                    // Only hits no more than one step farther than the nearest hit
                                    // so far stay in the running.
                                    bool closeEnough = distance < nearestDistance + step;
                                    if (closeEnough)
                                    {
                                        // An endpoint that is not measured keeps this value, which
                                        // is about 2π, so it can never become the smallest angle.
                                        double startAngle = 6.2831854820251465;
                                        double endAngle = startAngle;
                                        offset = boundary[l] - hit;
                                        double startLength = offset.Length();
                                        offset = boundary[l + 1] - hit;
                                        double endLength = offset.Length();
                                        float heading = (float)Math.Atan2(direction.Y, direction.X);
                                        bool useStart = startLength > tolerance || startLength > endLength;
                                        if (useStart)
                                        {
                                            // The turn from the heading to this endpoint is mapped
                                            // into [-π, π) with a 0.01 bias, so smaller means
                                            // further right. For example, straight ahead gives
                                            // (3π−0.01) % 2π − π = −0.01, a left quarter turn
                                            // gives about π/2, and straight back gives about π.
                                            startAngle = (Math.Atan2(boundary[l].Y - hit.Y, boundary[l].X - hit.X) - (double)heading + 9.42477796076938 - 0.01) % 6.283185307179586 - 3.141592653589793;
                                        }
                                        bool useEnd = endLength > tolerance || endLength > startLength;
                                        if (useEnd)
                                        {
                                            endAngle = (Math.Atan2(boundary[l + 1].Y - hit.Y, boundary[l + 1].X - hit.X) - (double)heading + 9.42477796076938 - 0.01) % 6.283185307179586 - 3.141592653589793;
                                        }
                                        // A hit passes if either endpoint turns right of or along
                                        // the heading within tolerance. It also passes if no such
                                        // turn has been chosen yet and the hit is at least as far
                                        // as the current ray segment.
                                        bool anglesAccepted = !(startAngle > tolerance) || !(endAngle > tolerance) || (!(smallestAngle < tolerance) && !(distance < direction.Length()));
                                        if (anglesAccepted)
                                        {
                                            // Once a right turn has been chosen, a hit clearly
                                            // farther away is ignored.
                                            bool fartherThanStraight = smallestAngle < tolerance && nearestDistance + tolerance < distance;
                                            if (!fartherThanStraight)
                                            {
                                                // The hit replaces the current choice if either
                                                // endpoint turns further right, or if the hit is
                                                // nearer by more than tolerance.
                                                bool isBetter = !(startAngle >= smallestAngle) || !(endAngle >= smallestAngle) || !(distance > nearestDistance - tolerance);
                                                if (isBetter)
                                                {
                                                    nearestDistance = Math.Min(distance, nearestDistance);
                                                    smallestAngle = ((startAngle < endAngle) ? startAngle : endAngle);
                                                    nextPoint = hit;
                                                    // The walk continues toward whichever endpoint of
                                                    // the chosen segment gives the smaller turn.
                                                    nextEnd = ((startAngle < endAngle) ? boundary[l] : boundary[l + 1]);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // The walk stops when no segment was found.
                            bool noHit = !(nearestDistance < 3.4028234663852886E+38);
                            if (noHit)
                            {
                                break;
                            }
                            followed = true;
                            // Reaching the next hull vertex ends the walk successfully; that
                            // vertex is not added, because the next iteration of j adds it.
                            bool reachedNext = detour.Count > 0 && nextPoint.DistanceTo(hull[(j + 1) % hull.Count]) < tolerance;
                            if (reachedNext)
                            {
                                break;
                            }
                            // Revisiting a point means the walk is circling, so it is abandoned.
                            for (int m = 0; m < detour.Count; m++)
                            {
                                bool isRepeated = nextPoint == detour[m];
                                if (isRepeated)
                                {
                                    followed = false;
                                    break;
                                }
                            }
                            for (int n = 0; n < hull.Count; n++)
                            {
                                // Touching a hull vertex other than the two ends of this edge
                                // would cut across the outline, so the walk is abandoned.
                                bool hitsOtherHullPoint = n != j && n != (j + 1) % hull.Count && nextPoint.DistanceTo(hull[n]) < tolerance;
                                if (hitsOtherHullPoint)
                                {
                                    followed = false;
                                    break;
                                }
                            }
                            if (!followed)
                            {
                                break;
                            }
                            detour.Add(nextPoint);
                            // The next probe ray starts at the hit and points toward the chosen
                            // endpoint.
                            previous = nextPoint;
                            current = nextEnd;
                        }
                        // A kept walk replaces the hull vertex; otherwise the convex-hull vertex
                        // is used as it is.
                        if (followed)
                        {
                            outline.AddRange(detour);
                        }
                        else
                        {
                            outline.Add(hull[j]);
                        }
                    }
                }
                result = outline;
            }
        }
        return result;
    }

    /// <summary>
    /// Chains segments whose ends lie within precision of each other into polylines and returns
    /// each polyline once. Closed loops drop their repeated final point. Fewer than two input
    /// points give an empty list. For example, A–B and B–C become one polyline A,B,C.
    /// </summary>
    public static List<List<Vector2>> JoinSegments(List<Vector2> lines, double precision)
    {
        bool tooFew = lines.Count < 2;
        List<List<Vector2>> result;
        if (tooFew)
        {
            result = new List<List<Vector2>>();
        }
        else
        {
            List<List<Vector2>> joined = new List<List<Vector2>>();
            List<List<Vector2>> pending = new List<List<Vector2>>();
            // Integer division pairs up points, so an odd trailing point is ignored.
            for (int i = 0; i < lines.Count / 2; i++)
            {
                List<Vector2> segment = new List<Vector2>();
                segment.Add(lines[i * 2]);
                segment.Add(lines[i * 2 + 1]);
                pending.Add(segment);
            }
            // Segments are taken from the end of pending. A polyline that absorbs a segment goes
            // back onto pending, so it can join further pieces before it settles in joined.
            while (pending.Count > 0)
            {
                List<Vector2> segment = pending[pending.Count - 1];
                pending.RemoveAt(pending.Count - 1);
                bool isUnconnected = true;
                for (int j = joined.Count - 1; j >= 0; j--)
                {
                    List<Vector2> polyline = joined[j];
                    bool firstToFirst = polyline[0].DistanceTo(segment[0]) < precision;
                    bool firstToLast = polyline[0].DistanceTo(segment[segment.Count - 1]) < precision;
                    bool lastToFirst = polyline[polyline.Count - 1].DistanceTo(segment[0]) < precision;
                    bool lastToLast = polyline[polyline.Count - 1].DistanceTo(segment[segment.Count - 1]) < precision;
                    bool atEnd = lastToFirst || lastToLast;
                    // Joining at the polyline's end wins over joining at its start. The segment is
                    // reversed when needed so that its matching end comes first, and the
                    // polyline's last point is replaced by it, so the shared point appears only
                    // once.
                    if (atEnd)
                    {
                        if (lastToLast)
                        {
                            segment.Reverse();
                        }
                        polyline.RemoveAt(polyline.Count - 1);
                        polyline.AddRange(segment);
                    }
                    else
                    {
                        bool atStart = firstToLast || firstToFirst;
                        if (atStart)
                        {
                            if (firstToFirst)
                            {
                                segment.Reverse();
                            }
                            // The segment is oriented so that its last point meets the polyline's
                            // first point, and that duplicate point is dropped before the segment
                            // is prepended.
                            segment.RemoveAt(segment.Count - 1);
                            polyline.InsertRange(0, segment);
                        }
                    }
                    // These flags were computed before any list was changed, so they still
                    // describe the match that was just merged.
                    bool connected = firstToFirst || lastToLast || firstToLast || lastToFirst;
                    if (connected)
                    {
                        isUnconnected = false;
                        joined.RemoveAt(j);
                        pending.Add(polyline);
                        break;
                    }
                }
                if (isUnconnected)
                {
                    joined.Add(segment);
                }
            }
            foreach (List<Vector2> polyline in joined)
            {
                // A polyline whose ends meet is a loop, and its duplicated closing point is
                // removed.
                bool isClosed = polyline[0].DistanceTo(polyline[polyline.Count - 1]) < precision;
                if (isClosed)
                {
                    polyline.RemoveAt(polyline.Count - 1);
                }
            }
            result = joined;
        }
        return result;
    }
}
