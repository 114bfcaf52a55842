/*
 * Builds 2D outlines from point lists and links point-pair segments into polylines. The public
 * ComputeHull finds the lowest point and hands it to the private gift-wrapping overload. That
 * overload walks the set by taking, at each step, the candidate whose direction turns least from
 * the current heading. ComputeConcaveHull runs the same wrap over all segment endpoints. It then
 * replaces each hull edge not matched by an input segment with a walk along the segments, and
 * falls back to the hull vertex when the walk fails. JoinSegments does not use the hulls; it
 * merges segments whose ends meet within a tolerance, and no state is kept between calls.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Computes outlines of 2D point sets and joins line segments to chains.
/// </summary>
internal sealed class GeometryHulls
{
    /// <summary>
    /// Computes the convex hull of the points, starting from the lowest point.
    /// </summary>
    /// <param name="points">Points to wrap.</param>
    /// <param name="tolerance">Distance below which points count as equal.</param>
    /// <returns>The hull points in order.</returns>
    public static List<Point2D> ComputeHull(List<Point2D> points, double tolerance)
    {
        // Index of the smallest Y; on a tie the earlier point wins, so the wrap starts from the
        // first of several equally low points.
        int lowest = 0;
        for (int i = 1; i < points.Count; i++)
        {
            if (points[i].Y < points[lowest].Y)
            {
                lowest = i;
            }
        }

        return ComputeHull(points, lowest, tolerance);
    }

    /// <summary>
    /// Computes a concave outline of line segments given as point pairs.
    /// </summary>
    /// <param name="segments">Segments, two consecutive points per segment.</param>
    /// <returns>The outline points in order.</returns>
    public static List<Point2D> ComputeConcaveHull(List<Point2D> segments)
    {
        if (segments.Count == 0)
        {
            return new List<Point2D>();
        }

        var bounds = new Bounds2D();
        int lowest = 0;
        for (int i = 1; i < segments.Count; i++)
        {
            bounds.Add(segments[i]);
            if (segments[i].Y < segments[lowest].Y)
            {
                lowest = i;
            }
        }

        // The walk's scale: step is 0.5% of the larger side of the bounds and tolerance is 5% of
        // step, so a 200 by 50 extent gives step 1 and tolerance 0.05.
        double step = Math.Max(bounds.Max.X - bounds.Min.X, bounds.Max.Y - bounds.Min.Y) * 0.005;
        double tolerance = step * 0.05;

        // The convex hull over all endpoints uses a fixed tiny tolerance; fewer than three points
        // enclose no area and are returned as they are.
        List<Point2D> hull = ComputeHull(segments, lowest, 1e-05);
        if (hull.Count < 3)
        {
            return hull;
        }

        var result = new List<Point2D>();
        for (int h = 0; h < hull.Count; h++)
        {
            Point2D current = hull[h];
            Point2D previous = hull[(h - 1 + hull.Count) % hull.Count];
            Point2D nextHull = hull[(h + 1) % hull.Count];

            // The hull edge from current to nextHull is kept when an input segment joins exactly
            // these two points in either order; the test is exact equality, not tolerance.
            bool isSegment = false;
            for (int k = 0; k < segments.Count; k += 2)
            {
                if ((segments[k] == current && segments[k + 1] == nextHull)
                    || (segments[k + 1] == current && segments[k] == nextHull))
                {
                    isSegment = true;
                    break;
                }
            }

            if (isSegment)
            {
                result.Add(current);
                continue;
            }

            // Otherwise walk along the segments towards nextHull: each round casts a ray from
            // previous through current, lengthened by step, and picks the hit to move to.
            var path = new List<Point2D>();
            bool found = false;
            // Rounds are capped at the number of endpoints; reaching the cap leaves found true, so
            // the path so far is used.
            while (path.Count < segments.Count)
            {
                Point2D bestPoint = new Point2D(0d, 0d);
                Point2D bestNext = bestPoint;
                Point2D start = previous;
                Point2D end = current;
                Point2D direction = current - previous;
                end += Point2D.Normalize(direction) * step;

                // Axis-aligned box of the ray, used to skip far segments cheaply.
                Point2D boxMin = start;
                Point2D boxMax = start;
                if (end.X < start.X)
                {
                    boxMin.X = end.X;
                }
                else
                {
                    boxMax.X = end.X;
                }

                if (end.Y < start.Y)
                {
                    boxMin.Y = end.Y;
                }
                else
                {
                    boxMax.Y = end.Y;
                }

                double bestDistance = double.MaxValue;
                double bestAngle = double.MaxValue;
                for (int k = 0; k < segments.Count; k += 2)
                {
                    Point2D p0 = segments[k];
                    Point2D p1 = segments[k + 1];
                    double d0 = p0.DistanceTo(current);
                    double d1 = p1.DistanceTo(current);
                    Point2D hit;
                    // A segment end within step of current snaps to that end, the nearer end
                    // first; otherwise the segment, lengthened by step at both ends, must cross
                    // the ray.
                    if (d0 < d1 && d0 < step)
                    {
                        hit = p0;
                    }
                    else if (d1 < step)
                    {
                        hit = p1;
                    }
                    else
                    {
                        Point2D extension = Point2D.Normalize(p1 - p0) * step;
                        p0 -= extension;
                        p1 += extension;

                        Point2D segMin = p0;
                        Point2D segMax = p0;
                        if (p1.X < p0.X)
                        {
                            segMin.X = p1.X;
                        }
                        else
                        {
                            segMax.X = p1.X;
                        }

                        if (p1.Y < p0.Y)
                        {
                            segMin.Y = p1.Y;
                        }
                        else
                        {
                            segMax.Y = p1.Y;
                        }

                        if (segMax.X < boxMin.X || segMax.Y < boxMin.Y || segMin.Y > boxMax.Y || segMin.X > boxMax.X)
                        {
                            continue;
                        }

                        hit = IntersectionHelper.IntersectLines(previous, current, segments[k], segments[k + 1]);
                        // The dot tests keep the line intersection only when it lies between start
                        // and end along the ray and within the lengthened segment.
                        if (Point2D.Dot(direction, hit - start) < 0d
                            || Point2D.Dot(direction, hit - end) > 0d
                            || Point2D.Dot(p1 - p0, hit - p0) < 0d
                            || Point2D.Dot(p1 - p0, hit - p1) > 0d)
                        {
                            continue;
                        }
                    }

                    double distance = (hit - previous).Length();
                    // Hits within tolerance of previous are ignored unless they are current
                    // itself, so the walk does not go back to where it came from; hits beyond
                    // bestDistance + step cannot win.
                    if ((distance > tolerance || hit == current) && distance < bestDistance + step)
                    {
                        // Full turn, rounded to single precision.
                        double angle0 = 6.2831854820251465;
                        double angle1 = angle0;
                        double length0 = (segments[k] - hit).Length();
                        double length1 = (segments[k + 1] - hit).Length();
                        double heading = (float)Math.Atan2(direction.Y, direction.X);
                        // Each end's turn is measured from the heading; an end lying on the hit
                        // keeps the full-turn value and is never preferred. Straight ahead gives
                        // -0.01, a right angle to the right about -1.58, and turning straight back
                        // just under π rather than -π, so smaller means further right and
                        // reversing comes last.
                        if (length0 > tolerance || length0 > length1)
                        {
                            angle0 = ((Math.Atan2(segments[k].Y - hit.Y, segments[k].X - hit.X) - heading + 9.42477796076938 - 0.01) % (2 * Math.PI)) - Math.PI;
                        }

                        if (length1 > tolerance || length1 > length0)
                        {
                            angle1 = ((Math.Atan2(segments[k + 1].Y - hit.Y, segments[k + 1].X - hit.X) - heading + 9.42477796076938 - 0.01) % (2 * Math.PI)) - Math.PI;
                        }

                        // A hit wins if it turns straight or right (angle at most tolerance), or
                        // if no such turn is known yet and it lies at least one ray length away.
                        // Once such a turn is known, a hit more than tolerance farther than the
                        // best is rejected. It must also turn further right than the best or be
                        // clearly nearer.
                        if ((angle0 <= tolerance || angle1 <= tolerance || (bestAngle >= tolerance && distance >= direction.Length()))
                            && (bestAngle >= tolerance || bestDistance + tolerance >= distance)
                            && (angle0 < bestAngle || angle1 < bestAngle || distance <= bestDistance - tolerance))
                        {
                            bestDistance = Math.Min(distance, bestDistance);
                            bestAngle = angle0 < angle1 ? angle0 : angle1;
                            bestPoint = hit;
                            bestNext = angle0 < angle1 ? segments[k] : segments[k + 1];
                        }
                    }
                }

                // Nothing was accepted, since bestDistance still holds double.MaxValue; found
                // stays true if earlier rounds succeeded.
                if (!(bestDistance < float.MaxValue))
                {
                    break;
                }

                found = true;
                // Reaching nextHull ends the walk successfully; nextHull itself is added when its
                // own edge is processed.
                if (path.Count > 0 && bestPoint.DistanceTo(nextHull) < tolerance)
                {
                    break;
                }

                // Revisiting a path point or touching another hull vertex means the walk went
                // astray, so the edge falls back to the plain hull vertex.
                for (int p = 0; p < path.Count; p++)
                {
                    if (bestPoint == path[p])
                    {
                        found = false;
                        break;
                    }
                }

                for (int o = 0; o < hull.Count; o++)
                {
                    if (o != h && o != (h + 1) % hull.Count && bestPoint.DistanceTo(hull[o]) < tolerance)
                    {
                        found = false;
                        break;
                    }
                }

                if (!found)
                {
                    break;
                }

                path.Add(bestPoint);
                // The hit becomes the ray origin and the chosen segment end its target.
                previous = bestPoint;
                current = bestNext;
            }

            if (found)
            {
                result.AddRange(path);
            }
            else
            {
                result.Add(hull[h]);
            }
        }

        return result;
    }

    /// <summary>
    /// Joins segments given as point pairs into chains where their ends meet.
    /// </summary>
    /// <param name="segments">Segments, two consecutive points per segment.</param>
    /// <param name="tolerance">Distance below which ends count as joined.</param>
    /// <returns>The joined chains; closed chains do not repeat their first point.</returns>
    public static List<List<Point2D>> JoinSegments(List<Point2D> segments, double tolerance)
    {
        if (segments.Count < 2)
        {
            return new List<List<Point2D>>();
        }

        var chains = new List<List<Point2D>>();
        var pending = new List<List<Point2D>>();
        // Each point pair becomes a two-point chain; a trailing unpaired point is ignored.
        for (int i = 0; i < segments.Count / 2; i++)
        {
            pending.Add(new List<Point2D> { segments[i * 2], segments[(i * 2) + 1] });
        }

        // pending is used as a stack; each popped chain is compared with finished chains, newest
        // first, and only the first touching one is used.
        while (pending.Count > 0)
        {
            List<Point2D> chain = pending[pending.Count - 1];
            pending.RemoveAt(pending.Count - 1);

            bool standalone = true;
            for (int j = chains.Count - 1; j >= 0; j--)
            {
                List<Point2D> other = chains[j];
                bool startStart = other[0].DistanceTo(chain[0]) < tolerance;
                bool startEnd = other[0].DistanceTo(chain[chain.Count - 1]) < tolerance;
                bool endStart = other[other.Count - 1].DistanceTo(chain[0]) < tolerance;
                bool endEnd = other[other.Count - 1].DistanceTo(chain[chain.Count - 1]) < tolerance;

                // Touching the end of other appends chain, reversed when its own end touches, and
                // drops other's last point since both hold the joint. Touching other's start
                // prepends chain instead, dropping chain's copy. End contacts are checked first.
                if (endStart || endEnd)
                {
                    if (endEnd)
                    {
                        chain.Reverse();
                    }

                    other.RemoveAt(other.Count - 1);
                    other.AddRange(chain);
                }
                else if (startEnd || startStart)
                {
                    if (startStart)
                    {
                        chain.Reverse();
                    }

                    chain.RemoveAt(chain.Count - 1);
                    other.InsertRange(0, chain);
                }

                // The merged chain goes back onto pending to meet further pieces; each merge
                // removes one piece, so the loop ends. Example: (0,0)-(1,0), (1,0)-(1,1) and
                // (1,1)-(0,0) end as (1,0),(1,1),(0,0) after the closing step below.
                if (startStart || endEnd || startEnd || endStart)
                {
                    standalone = false;
                    chains.RemoveAt(j);
                    pending.Add(other);
                    break;
                }
            }

            if (standalone)
            {
                chains.Add(chain);
            }
        }

        foreach (List<Point2D> chain in chains)
        {
            // Ends that meet make a closed chain, so its repeated last point is removed.
            if (chain[0].DistanceTo(chain[chain.Count - 1]) < tolerance)
            {
                chain.RemoveAt(chain.Count - 1);
            }
        }

        return chains;
    }

    // Gift wrapping from the given start point.
    private static List<Point2D> ComputeHull(List<Point2D> points, int startIndex, double tolerance)
    {
        // Heading starts along +X at the lowest point, so taking the smallest turn walks
        // counterclockwise. Example: (0,0),(2,0),(2,2),(0,2),(1,1) yields (0,0),(2,0),(2,2),(0,2);
        // the inner (1,1) is never the smallest turn.
        Point2D current = points[startIndex];
        Point2D direction = new Point2D(1d, 0d);
        var hull = new List<Point2D>();
        while (hull.Count < points.Count)
        {
            hull.Add(current);

            Point2D next = default(Point2D);
            double bestCos = double.MinValue;
            foreach (Point2D candidate in points)
            {
                Point2D offset = candidate - current;
                double length = offset.Length();
                // Points within tolerance of current, including current itself, are skipped.
                if (length < tolerance)
                {
                    continue;
                }

                // Largest cosine means the smallest turn; on a tie the earlier candidate stays.
                double cos = offset.Dot(direction) / length;
                if (cos > bestCos)
                {
                    bestCos = cos;
                    next = candidate;
                }
            }

            // No candidate was found, or the wrap is back at the first point.
            if (bestCos <= double.MinValue || next.DistanceTo(hull[0]) < tolerance)
            {
                break;
            }

            // Heading back to the first point turns no more than the best candidate, so the
            // outline closes here.
            if (hull.Count > 1 && Point2D.Normalize(hull[0] - current).Dot(direction) >= bestCos - tolerance)
            {
                break;
            }

            direction = Point2D.Normalize(next - current);
            current = next;
        }

        return hull;
    }
}
