/*
 * Builds 2D outlines from point lists. ConvexHull and ComputeOutline both start at the lowest-Y
 * point and call JarvisHelper, a gift-wrapping walk that goes counterclockwise (y up).
 * ComputeOutline keeps each hull vertex whose outgoing edge matches an input segment; it replaces
 * the other vertices with points traced along the segments it meets. ComputeOutline and
 * ChainSegments read their list as consecutive endpoint pairs, each pair being one segment.
 * ChainSegments separately merges segments whose ends lie within epsilon into polylines.
 */
using System;
using System.Collections.Generic;

internal sealed class PathBuilder {
    /// <summary>
    /// Ties on the lowest Y keep the earliest index. Empty input throws, because JarvisHelper reads
    /// intersections[start].
    /// </summary>
    public static List<Vector2> ConvexHull(List<Vector2> intersections, double tolerance) {
        // Find lowest point
        int start = 0;
        for (int i = 1; i < intersections.Count; i++) {
            if (intersections[i].Y < intersections[start].Y) {
                start = i;
            }
        }

        // Use Jarvis algorithm to find convex hull
        return JarvisHelper(intersections, start, tolerance);
    }

    /// <summary>
    /// Gift wrapping. For a unit square (0,0),(1,0),(1,1),(0,1) starting at (0,0), it picks (1,0)
    /// with cos 1, then (1,1) and (0,1), each with cos 0. It then finds (0,0) again, which is
    /// result[0], and returns the four corners in counterclockwise order.
    /// </summary>
    private static List<Vector2> JarvisHelper(List<Vector2> intersections, int start, double tolerance) {
        Vector2 pos = intersections[start];
        // Unit direction of the last hull edge. Starting along +X works because every other point
        // lies at or above the lowest start point, at angles 0..π.
        Vector2 cross = new Vector2(1d, 0d);
        List<Vector2> result = new List<Vector2>();
        // A hull cannot have more vertices than the input has points, so this bound ends the walk
        // even if the closing checks never fire.
        while (result.Count < intersections.Count) {
            result.Add(pos);
            Vector2 first = default;
            double cosMax = double.MinValue;
            foreach (Vector2 d in intersections) {
                Vector2 diff = d - pos;
                double length = diff.Length();
                // Skips pos itself and points that coincide with it, which would otherwise divide
                // by a near-zero length.
                if (length < tolerance) {
                    continue;
                }
                // cross has unit length, so zcos is the cosine of the turn from the current
                // direction. The largest cosine is the smallest left turn, which is the next hull
                // vertex.
                double zcos = diff.Dot(cross) / length;
                if (zcos > cosMax) {
                    cosMax = zcos;
                    first = d;
                    continue;
                }
            }
            // Stops when no point lies farther than tolerance (all points coincide, so only the
            // start is returned), or when the best candidate is the start point.
            if (cosMax <= double.MinValue || first.DistanceTo(result[0]) < tolerance) {
                break;
            }
            if (result.Count > 1) {
                // Also closes the loop when heading back to the start is, within tolerance, as
                // straight as the best candidate.
                if (Vector2.Normalized(result[0] - pos).Dot(cross) >= cosMax - tolerance) {
                    break;
                }
            }
            cross = Vector2.Normalized(first - pos);
            pos = first;
        }
        return result;
    }

    /// <summary>
    /// Traces an outline that can be concave. Hull edges that are input segments are kept. Each
    /// other vertex is replaced by walking from the previous vertex along the segments it hits,
    /// taking the most clockwise continuation at each crossing.
    /// </summary>
    public static List<Vector2> ComputeOutline(List<Vector2> intersections) {
        if (intersections.Count == 0) {
            return new List<Vector2>();
        }

        //get bounding box of line
        var bb = new BoundingBox();
        int startPointIdx = 0;
        int i;
        for (i = 0; i < intersections.Count; i++) {
            bb.Expand(intersections[i]);
            if (intersections[i].Y < intersections[startPointIdx].Y) {
                startPointIdx = i;
            }
        }

        //search radius and threshold relative to the extents
        double size = Math.Max(bb.Max.X - bb.Min.X, bb.Max.Y - bb.Min.Y) * .005;
        // size is 0.5% of the larger bounding-box extent and threshold is 5% of size. For example,
        // extents of 200 by 100 give size 1 and threshold 0.05.
        double threshold = size * 0.05;

        //compute an external convex hull
        List<Vector2> hull = JarvisHelper(intersections, startPointIdx, 1e-05);
        // With fewer than three hull points there is no area to trace, so the hull is returned
        // unchanged.
        if (hull.Count < 3) {
            return hull;
        }

        //keep hull edges that are input segments, trace the others inward along the segments
        List<Vector2> bounds = new List<Vector2>();
        for (i = 0; i < hull.Count; i++) {
            Vector2 current = hull[i];
            Vector2 previous = hull[(i - 1 + hull.Count) % hull.Count];

            bool found = false;
            // Looks for an input segment, in either orientation, that runs from the current hull
            // vertex to the next one.
            for (int j = 0; j < intersections.Count; j += 2) {
                if ((intersections[j] == current && intersections[j + 1] == hull[(i + 1) % hull.Count]) ||
                    (intersections[j + 1] == current && intersections[j] == hull[(i + 1) % hull.Count])) {
                    found = true;
                    break;
                }
            }
            if (found) {
                bounds.Add(current);
                continue;
            }

            //add new vertices inside until we find the good ones.
            List<Vector2> newpoints = new List<Vector2>();
            // pushPoint decides whether the traced points or the plain hull vertex go into bounds.
            // It stays false when the first step finds nothing, or becomes false when the trace
            // loops or hits another hull vertex.
            bool pushPoint = false;
            // The trace cannot take more steps than there are input points, which bounds the walk.
            while (newpoints.Count < intersections.Count) {
                Vector2 closest = new Vector2(0d, 0d);
                Vector2 onside = closest;

                Vector2 corner = previous;
                Vector2 mid = current;
                Vector2 diff = current - previous;

                Vector2 normal = Vector2.Normalized(diff) * size;
                // mid is current pushed size further along previous→current. The axis-aligned box
                // from corner to mid is the search window for the next crossing.
                mid += normal;

                Vector2 min = corner;
                Vector2 max = corner;
                Vector2 temp;
                if (mid.X < corner.X)
                    min.X = mid.X;
                else
                    max.X = mid.X;
                if (mid.Y < corner.Y)
                    min.Y = mid.Y;
                else
                    max.Y = mid.Y;

                double closestDist = double.MaxValue;
                double closestCos = double.MaxValue;
                for (int j = 0; j < intersections.Count; j += 2) {
                    //compute intersection with segment j/j+1
                    Vector2 temp2 = intersections[j];
                    Vector2 temp3 = intersections[j + 1];

                    double temp2dist = temp2.DistanceTo(current);
                    double temp3dist = temp3.DistanceTo(current);
                    Vector2 vertex2D;
                    // A segment endpoint within size of current is used directly as the candidate
                    // vertex, the nearer endpoint first.
                    if (temp2dist < temp3dist && temp2dist < size) {
                        vertex2D = temp2;
                    } else if (temp3dist < size) {
                        vertex2D = temp3;
                    } else {
                        // Each segment is lengthened by size at both ends. Its bounding box is
                        // then tested against the window, so segments that cannot meet the window
                        // are rejected cheaply.
                        temp = Vector2.Normalized(temp3 - temp2);
                        temp *= size;
                        temp2 -= temp;
                        temp3 += temp;

                        temp = temp2;
                        Vector2 temp4 = temp2;
                        if (temp3.X < temp2.X) {
                            temp.X = temp3.X;
                        } else {
                            temp4.X = temp3.X;
                        }
                        if (temp3.Y < temp2.Y) {
                            temp.Y = temp3.Y;
                        } else {
                            temp4.Y = temp3.Y;
                        }
                        if (temp4.X < min.X || temp4.Y < min.Y || temp.Y > max.Y || temp.X > max.X) {
                            continue;
                        }
                        // Crossing of the two infinite lines. The next check keeps it only if it
                        // lies between corner and mid along diff, and within the lengthened
                        // segment.
                        vertex2D = Geometry2D.LineIntersection(previous, current, intersections[j], intersections[j + 1]);
                        if (Vector2.Dot(diff, vertex2D - corner) < 0 || Vector2.Dot(diff, vertex2D - mid) > 0
                            || Vector2.Dot(temp3 - temp2, vertex2D - temp2) < 0
                            || Vector2.Dot(temp3 - temp2, vertex2D - temp3) > 0) {
                            continue;
                        }
                    }

                    //compute distance from corner to that point
                    temp = vertex2D - previous;
                    double dist = temp.Length();

                    // Crossings at the starting corner would restart the walk from where it
                    // already is.
                    if (dist <= threshold && vertex2D != current) {
                        //skip points too close to the corner
                        continue;
                    }


                    // Candidates more than size farther than the best one so far cannot win.
                    if (dist >= closestDist + size) {
                        continue;
                    }

                    //compute angles
                    double beta1 = (float)(2.0 * Math.PI);
                    double beta2 = beta1;

                    temp = intersections[j] - vertex2D;
                    double dist1 = temp.Length();
                    temp = intersections[j + 1] - vertex2D;
                    double dist2 = temp.Length();

                    double a = (float)Math.Atan2(diff.Y, diff.X);
                    // The angle toward endpoint j is skipped only when that endpoint sits on the
                    // vertex and is the nearer of the two.
                    if (dist1 > threshold || dist1 > dist2) {
                        // Angle relative to the travel direction, wrapped into [-π, π) and offset
                        // by -0.01. For example, a relative angle of π/2 gives (π/2 + 3π − 0.01)
                        // mod 2π − π ≈ 1.561. Right turns come out negative.
                        beta1 = (Math.Atan2(intersections[j].Y - vertex2D.Y, intersections[j].X - vertex2D.X)
                                 - a + 3.0 * Math.PI - 0.01) % (2.0 * Math.PI) - Math.PI;
                    }

                    if (dist2 > threshold || dist2 > dist1) {
                        beta2 = (Math.Atan2(intersections[j + 1].Y - vertex2D.Y, intersections[j + 1].X - vertex2D.X)
                                 - a + 3.0 * Math.PI - 0.01) % (2.0 * Math.PI) - Math.PI;
                    }

                    // A candidate is accepted when one endpoint turns right or runs straight.
                    // Failing that, it is accepted when no right-turning candidate is held and the
                    // candidate lies at least an edge length from previous. closestCos stores that
                    // smallest angle, not a cosine.
                    if (beta1 <= threshold || beta2 <= threshold || (closestCos >= threshold && dist >= diff.Length())) {
                        // A right-turning candidate already held is kept over one that is more
                        // than threshold farther away.
                        if (closestCos < threshold && closestDist + threshold < dist) {
                            continue;
                        }

                        // The first accepted candidate always wins against the initial MaxValue.
                        // Later ones must turn further clockwise or be nearer by threshold.
                        if (beta1 < closestCos || beta2 < closestCos || dist <= closestDist - threshold) {
                            closestDist = Math.Min(dist, closestDist);
                            closestCos = beta1 < beta2 ? beta1 : beta2;
                            closest = vertex2D;
                            onside = beta1 < beta2 ? intersections[j] : intersections[j + 1];
                        }
                    }
                }

                // closestDist is still double.MaxValue only when no segment produced a candidate.
                if (closestDist >= float.MaxValue) {
                    break;
                }

                pushPoint = true;
                // Reaching the next hull vertex ends the trace and keeps the points found.
                if (newpoints.Count > 0 && closest.DistanceTo(hull[(i + 1) % hull.Count]) < threshold) {
                    break;
                }

                found = false;
                for (int j = 0; j < newpoints.Count; j++) {
                    // A repeated point means the walk is circling, so the hull vertex is used
                    // instead.
                    if (closest == newpoints[j]) {
                        found = true;
                        break;
                    }
                }
                if (found) {
                    pushPoint = false;
                    break;
                }

                for (int j = 0; j < hull.Count; j++) {
                    // Touching a hull vertex other than the ends of this edge also falls back to
                    // the hull vertex.
                    if (j != i && j != (i + 1) % hull.Count && closest.DistanceTo(hull[j]) < threshold) {
                        found = true;
                        break;
                    }
                }

                if (found) {
                    pushPoint = false;
                    break;
                }
                newpoints.Add(closest);
                previous = closest;
                // The walk continues along the chosen segment toward its more clockwise endpoint.
                current = onside;
            }

            if (pushPoint) {
                bounds.AddRange(newpoints);
            }
            else {
                bounds.Add(hull[i]);
            }
        }
        return bounds;
    }

    /// <summary>
    /// Joins segment pairs into polylines. For example, [A,B,B,C] first stores [B,C]; [A,B] then
    /// prepends A to it, and the merged [A,B,C] is re-queued and finally stored.
    /// </summary>
    public static List<List<Vector2>> ChainSegments(List<Vector2> line, double epsilon) {
        if (line.Count < 2) {
            return new List<List<Vector2>>();
        }
        var shortLines = new List<List<Vector2>>();
        var workLines = new List<List<Vector2>>();
        int i;
        // Integer division drops a trailing unpaired point.
        for (i = 0; i < line.Count / 2; i++) {
            List<Vector2> newLine = new List<Vector2>();
            newLine.Add(line[i * 2]);
            newLine.Add(line[i * 2 + 1]);
            workLines.Add(newLine);
        }

        while (workLines.Count > 0) {
            List<Vector2> wl = workLines[workLines.Count - 1];
            workLines.RemoveAt(workLines.Count - 1);

            var allDone = true;
            for (i = shortLines.Count - 1; i >= 0; i--) {
                var sl = shortLines[i];

                var wlInsertsOnStart = sl[0].DistanceTo(wl[0]) < epsilon;
                var wlInsertsOnEnd = sl[0].DistanceTo(wl[wl.Count - 1]) < epsilon;
                var wlAppendsOnStart = sl[sl.Count - 1].DistanceTo(wl[0]) < epsilon;
                var wlAppendsOnEnd = sl[sl.Count - 1].DistanceTo(wl[wl.Count - 1]) < epsilon;

                // Ends are matched within epsilon. An append takes priority; wl is reversed so
                // that it starts at sl's end, and sl's last point is dropped to avoid a duplicate.
                if (wlAppendsOnStart || wlAppendsOnEnd) {
                    if (wlAppendsOnEnd) {
                        wl.Reverse();
                    }
                    sl.RemoveAt(sl.Count - 1);
                    sl.AddRange(wl);
                }
                else if (wlInsertsOnEnd || wlInsertsOnStart) {
                    // For a prepend, wl is oriented to end at sl's start, and its last point is
                    // dropped before insertion.
                    if (wlInsertsOnStart) {
                        wl.Reverse();
                    }
                    wl.RemoveAt(wl.Count - 1);
                    sl.InsertRange(0, wl);
                }

                // A merged chain goes back into the work queue so it can absorb further
                // neighbours. The scan stops after one merge.
                if (wlInsertsOnStart || wlAppendsOnEnd
                                     || wlInsertsOnEnd || wlAppendsOnStart) {
                    allDone = false;
                    shortLines.RemoveAt(i);
                    workLines.Add(sl);
                    break;
                }
            }
            // No chain touched wl, so it is stored as a chain of its own.
            if (allDone) {
                shortLines.Add(wl);
            }
        }

        foreach (List<Vector2> t in shortLines) {
            // A closed chain has its repeated end point removed.
            if (t[0].DistanceTo(t[t.Count - 1]) < epsilon) {
                t.RemoveAt(t.Count - 1);
            }
        }

        return shortLines;
    }
}
