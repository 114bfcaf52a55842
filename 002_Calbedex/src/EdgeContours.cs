/*
 * Turns chains of points into closed rings of LoopNode and classifies each ring's vertices by Z.
 * LinkNodes adds every created node to the clash list, then walks each ring. It marks local minima
 * with the Minimum flag and passes local maxima, and in onStart mode also ring starts, to
 * TraceEdge. TraceEdge records a Contour for a node at most once, using the Queued flag as a
 * guard.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

internal static class EdgeContours
{
    internal static void TraceEdge(LoopNode node, Orientation2 point, bool onStart, List<Contour> problems)
    {
        // A node already flagged Queued has its Contour already, so repeated calls for the same
        // node add nothing.
        if (((node.Attribute & NodeFlags.Queued) != 0))
        {
            return;
        }

        node.Attribute |= NodeFlags.Queued;
        Contour problem2 = new Contour(node, point, onStart);
        problems.Add(problem2);
    }

    internal static void LinkNodes(ChainSet outline, Orientation2 point, bool onStart, List<Contour> problems, List<LoopNode> clash)
    {
        // Counts all points in the outline up front so the clash list grows only once, even though
        // duplicate points may leave it with spare capacity.
        int capacity = 0;
        foreach (EdgeChain elem in outline)
        {
            capacity += elem.Count;
        }
        clash.Capacity = clash.Count + capacity;
        foreach (EdgeChain path in outline)
        {
            LoopNode line = null;
            LoopNode line2 = null;
            foreach (ProjectInfo2 point2 in path)
            {
                if (line == null)
                {
                    line = new LoopNode(point2, NodeFlags.None, null);
                    clash.Add(line);
                    line2 = line;
                    continue;
                }
                // Consecutive identical points are collapsed, so a ring never has two neighbouring
                // nodes at the same point.
                if (line2.Point != point2)
                {
                    LoopNode line3 = new LoopNode(point2, NodeFlags.None, line2);
                    clash.Add(line3);
                    line2.NextLine = line3;
                    line2 = line3;
                }
            }
            // A chain with no points, or with only one distinct point, cannot form a ring and is
            // skipped, although its node stays in clash.
            if (line2 == null || line2.PreviousLine == null)
            {
                continue;
            }
            // When not onStart, a chain whose last point repeats the first has that last node
            // dropped from the ring, so the closing point is not counted twice.
            if (!onStart && line2.Point == line.Point)
            {
                line2 = line2.PreviousLine;
            }
            line2.NextLine = line;
            line.PreviousLine = line2;
            // If dropping the repeated point left a single node, it now links to itself and has no
            // Z changes to classify.
            if (!onStart && line2.NextLine == line2)
            {
                continue;
            }
            bool vertical;
            if (onStart)
            {
                LoopNode line3 = line.NextLine;
                // Finds the first node whose Z differs from the start; if every node has the same
                // Z the loop comes back to the start and counts as not rising.
                while (line3 != line && line3.Point.Z == line.Point.Z)
                {
                    line3 = line3.NextLine;
                }
                vertical = line3.Point.Z <= line.Point.Z;
                if (vertical)
                {
                    // Start is assigned before TraceEdge adds Queued, so the assignment does not
                    // wipe that flag.
                    line.Attribute = NodeFlags.Start;
                    TraceEdge(line, point, onStart: true, problems);
                }
                else
                {
                    line.Attribute = NodeFlags.Start | NodeFlags.Minimum;
                }
            }
            else
            {
                line2 = line.PreviousLine;
                // Searches backwards for the first different Z to learn whether the ring arrives
                // at the start going down; a ring with a single Z is skipped.
                while (line2 != line && line2.Point.Z == line.Point.Z)
                {
                    line2 = line2.PreviousLine;
                }
                if (line2 == line)
                {
                    continue;
                }
                vertical = line2.Point.Z > line.Point.Z;
            }
            bool descending = vertical;
            line2 = line;
            // Each change from falling to rising marks the previous node Minimum, and each change
            // from rising to falling traces it as a peak. For example, with Z 1,0,2,0 in onStart
            // mode the start is traced, the first 0 becomes Minimum, the 2 is traced and the final
            // 0 gets End and Minimum.
            for (LoopNode line3 = line.NextLine; line3 != line; line3 = line3.NextLine)
            {
                if (line3.Point.Z > line2.Point.Z && descending)
                {
                    line2.Attribute |= NodeFlags.Minimum;
                    descending = false;
                }
                else if (line3.Point.Z < line2.Point.Z && !descending)
                {
                    descending = true;
                    TraceEdge(line2, point, onStart, problems);
                }
                line2 = line3;
            }
            if (onStart)
            {
                line2.Attribute |= NodeFlags.End;
                if (descending)
                {
                    line2.Attribute |= NodeFlags.Minimum;
                }
                else
                {
                    TraceEdge(line2, point, onStart, problems);
                }
            }
            else
            {
                // Only when the direction at the end of the walk differs from the one assumed at
                // the start does the last node become an extremum: a peak if the ring started
                // falling, otherwise a minimum.
                if (!(descending ^ vertical))
                {
                    continue;
                }
                if (vertical)
                {
                    TraceEdge(line2, point, onStart: false, problems);
                }
                else
                {
                    line2.Attribute |= NodeFlags.Minimum;
                }
            }
        }
    }
}
