/*
 * Finds the corner points of a box that is given as six clipping planes. TryBuildBoxCorners pairs
 * each plane with a nearly parallel opposite plane, which gives three index pairs. It then takes
 * one plane from each pair in all eight combinations. For each combination it checks that the
 * three normals are mutually perpendicular and adds their intersection point as one corner.
 * GetIntersectionPoint and TryGetIntersectionPoint do the intersection math and share no state.
 * The result list is filled in the fixed pair order of the combinations.
 */
using Calbedex.Plugins.Core.Comments.Models;

using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Builds box corners from clipping planes, with a one-sided tolerance of 0.001 used for both the
/// parallel and the perpendicular tests.
/// </summary>
internal static class ClippingBoxBuilder
{
    #region private static methods

    /// <summary>
    /// Method to calculate the intersection point of exactly three planes.
    /// </summary>
    static Vector32 GetIntersectionPoint(List<Plane2> planes)
    {
        // A count other than three throws at once, so the caller must pass exactly one plane from
        // each opposite pair.
        if (planes.Count != 3)
            throw new Exception(string.Format("Number of planes ({0}) given are not three planes, two of those planes must be orthogonal and the third must not become parallel to them after been shifted by their offsets.", planes.Count));

        // A near-zero triple product means the planes have no single common point, and here that
        // is treated as an error rather than a false result.
        if (!TryGetIntersectionPoint(planes[0], planes[1], planes[2], out Vector32 intersection))
            throw new Exception(StringTable.Get(1874120759));

        return intersection;
    }

    /// <summary>
    /// Method to calculate the intersection point of three planes.
    /// </summary>
    static bool TryGetIntersectionPoint(
        Plane2 comment_plane_1,
        Plane2 comment_plane_2,
        Plane2 comment_plane_3,
        out Vector32 out_vector)
    {
        // The scalar triple product (n1 × n2) · n3 is zero when the three normals are coplanar,
        // which happens when two of the planes are parallel.
        var triple_product = Vector32.Dot(
            Vector32.Cross(
                comment_plane_1.GetNormal(),
                comment_plane_2.GetNormal()),
            comment_plane_3.GetNormal()
            );

        // The cutoff is about 1e-4, so nearly degenerate plane sets are rejected as well as
        // exactly degenerate ones.
        if (Math.Abs(triple_product) < 9.999999747378752e-05)
        {
            out_vector = Vector32.Zero();
            return false;
        }

        // This solves planes of the form n · x + offset = 0. Example: normals x, y and z with
        // offsets -1, -2 and -3 give a triple product of 1 and the point (1, 2, 3).
        out_vector = UnitConversion2.ScalePoint(
            -(comment_plane_1.offset * Vector32.Cross(comment_plane_2.GetNormal(), comment_plane_3.GetNormal())) - comment_plane_2.offset * Vector32.Cross(comment_plane_3.GetNormal(), comment_plane_1.GetNormal()) - comment_plane_3.offset * Vector32.Cross(comment_plane_1.GetNormal(), comment_plane_2.GetNormal()),
            1.0 / triple_product);
        return true;
    }
    #endregion

    #region static public methods

    /// <summary>
    /// Builds the corner points of a comment box from its six clipping planes.
    /// Returns false when the planes do not form a box.
    /// </summary>
    static public bool TryBuildBoxCorners(
        List<BoxCommentLocationModelClippingPlane> clipping_planes,
        out List<Vector32> out_corners
    )
    {
        // The list is set up before any early return, so the out value is never null, even when
        // the result is false.
        out_corners = new List<Vector32>();

        // Any count other than six fails without logging.
        if (clipping_planes.Count != 6)
            return false;

        var planes_indices = new List<(int first_plane_idx, int second_plane_idx)>();

        for (int i = 0; i < clipping_planes.Count; i++)
        {
            var current_plane = clipping_planes[i];
            // The opposite plane is the last other plane whose direction is nearly parallel to the
            // current one. Both the same and the reversed direction may match, depending on
            // SphericalMath.
            var other_plane = clipping_planes.Where(x => x != current_plane).LastOrDefault(x => SphericalMath.AreNearlyParallel(x.Direction, current_plane.Direction, 0.001));

            // A plane with no parallel partner means the six planes can't form three opposite
            // pairs.
            if (other_plane == null)
            {
                FileLogger.Debug(string.Format("This comment box did not contain a parallel opposite plane on clipping plane {0}/{1}.", current_plane.Location, current_plane.Direction), null);
                return false;
            }

            //Checks to see if there are any repeated clipping planes
            if (!planes_indices.Any(el => el.first_plane_idx == i || el.first_plane_idx == clipping_planes.IndexOf(other_plane)))
                planes_indices.Add((i, clipping_planes.IndexOf(other_plane)));
        }

        // Because each pair is reached from both of its planes, six well-formed planes should
        // leave exactly three entries here.
        if (planes_indices.Count != 3)
        {
            FileLogger.Error(string.Format("This comment box did not contain six clipping planes. [{0}]", planes_indices.Count), null);
            return false;
        }

        // These are the eight choices of one plane from each of the three pairs (2 × 2 × 2). Each
        // choice meets at one box corner. Index Count - 2 is the middle pair when there are three
        // pairs.
        foreach (var permutation_order in new List<List<int>>
                 {
                     new() { planes_indices.First().first_plane_idx, planes_indices[planes_indices.Count - 2].first_plane_idx, planes_indices.Last().first_plane_idx },
                     new() { planes_indices.First().first_plane_idx, planes_indices[planes_indices.Count - 2].first_plane_idx, planes_indices.Last().second_plane_idx },
                     new() { planes_indices.First().first_plane_idx, planes_indices[planes_indices.Count - 2].second_plane_idx, planes_indices.Last().first_plane_idx },
                     new() { planes_indices.First().first_plane_idx, planes_indices[planes_indices.Count - 2].second_plane_idx, planes_indices.Last().second_plane_idx },
                     new() { planes_indices.First().second_plane_idx, planes_indices[planes_indices.Count - 2].first_plane_idx, planes_indices.Last().first_plane_idx },
                     new() { planes_indices.First().second_plane_idx, planes_indices[planes_indices.Count - 2].first_plane_idx, planes_indices.Last().second_plane_idx },
                     new() { planes_indices.First().second_plane_idx, planes_indices[planes_indices.Count - 2].second_plane_idx, planes_indices.Last().first_plane_idx },
                     new() { planes_indices.First().second_plane_idx, planes_indices[planes_indices.Count - 2].second_plane_idx, planes_indices.Last().second_plane_idx },
                 })
        {
            var box_planes = new List<Plane2>();

            permutation_order.ForEach(idx =>
            {
                // Each clipping plane's direction and location are turned into a Plane2, so its
                // normal and offset can be used for the intersection.
                Plane2 plane = SphericalMath.ProjectPoint(clipping_planes[idx].Direction, clipping_planes[idx].Location);

                box_planes.Add(plane);
            });

            //Checks if two planes a orthogonal against themselves
            for (int ai = 0; ai < box_planes.Count; ai++)
            {
                // The copy is used so that one plane can be removed and compared against the rest
                // without changing box_planes.
                var temp_list = new List<Plane2>(box_planes);
                // Remove drops the first matching entry, so the plane at ai isn't tested against
                // itself.
                temp_list.Remove(box_planes[ai]);

                foreach (var other in temp_list)
                {
                    // The check is repeated for each of the eight combinations, and one
                    // non-perpendicular pair fails the whole box, even after corners were already
                    // added.
                    if (!SphericalMath.AreNearlyPerpendicular(box_planes[ai].GetNormal(), other.GetNormal(), 0.001))
                    {
                        FileLogger.Error("This comment box has planes that are not orthogonal to each other.", null);
                        return false;
                    }
                }
            }

            // GetIntersectionPoint can still throw here if the three planes are degenerate, so
            // this method may throw instead of returning false.
            out_corners.Add(
                GetIntersectionPoint(
                    box_planes
                )
            );
        }

        // Reaching here means eight corners were added, one per combination.
        return true;
    }

    #endregion
}
