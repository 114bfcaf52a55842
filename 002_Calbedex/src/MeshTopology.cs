/*
 * Maintains a half-edge mesh whose faces, vertices and half-edges hang off three list heads. It
 * edits that mesh with edge operations built from Topology.Splice plus create and delete calls,
 * each of which takes a StateHandlerBase. Before a splice, each operation records whether two
 * faces or vertices are being merged. After the splice, it creates a new face or vertex wherever
 * the splice split one instead. Restore hands the listed elements to the handler and clears the
 * heads.
 */
using System.Diagnostics;

internal sealed class MeshTopology : IStateHandler<MeshTopology>
{
    internal Topology.VertexRing vertexRingHead;
    internal Topology.FaceLoop loopHead;
    internal Topology.HalfEdge halfEdgeHead;
    internal Topology.HalfEdge halfEdgeSpare;

    /// <summary>
    /// Each element's Next is read before Hydrate is called, because Hydrate takes the reference by
    /// ref and may change it. Each walk follows Next until it reaches null.
    /// </summary>
    public void Restore(StateHandlerBase handler)
    {
        var face = this.loopHead;
        var nextFace = this.loopHead;
        while (face.Next != null)
        {
            nextFace = face.Next;
            handler.Hydrate(ref face);
            face = nextFace;
        }

        var vertex = this.vertexRingHead;
        var nextVertex = this.vertexRingHead;
        for (; vertex.Next != null; vertex = nextVertex)
        {
            nextVertex = vertex.Next;
            handler.Hydrate(ref vertex);
        }

        var edge = this.halfEdgeHead;
        var nextEdge = this.halfEdgeHead;
        for (; edge.Next != null; edge = nextEdge)
        {
            nextEdge = edge.Next;
            handler.Hydrate(ref edge.Sym);
            handler.Hydrate(ref edge);
        }

        this.vertexRingHead = null;
        this.loopHead = null;
        this.halfEdgeHead = this.halfEdgeSpare = null;
    }

    /// <summary>
    /// Creates one edge, two vertices and a loop (face).
    /// </summary>
    public Topology.HalfEdge AddEdge(StateHandlerBase handler)
    {
        // The edge is created relative to the half-edge head, its two ends receive new vertices
        // (one for the edge, one for its twin), and a single face is created for it.
        var edge = Topology.CreateEdge(handler, this.halfEdgeHead);
        Topology.CreateVertex(handler, edge, this.vertexRingHead);
        Topology.CreateVertex(handler, edge.Sym, this.vertexRingHead);
        Topology.CreateFace(handler, edge, this.loopHead);
        return edge;
    }

    /// <summary>
    /// Basic operation for changing the mesh connectivity and topology.
    /// Vertices are merged or split, loops are joined or split;
    /// the origin and left face of the first edge stay untouched.
    /// </summary>
    public void SpliceEdges(StateHandlerBase handler, Topology.HalfEdge origin, Topology.HalfEdge destination)
    {
        // Splicing an edge with itself changes nothing.
        if (origin == destination)
        {
            return;
        }

        // The flags record whether the splice merges two vertex rings or two loops. In either case
        // the destination's vertex or face is deleted before the splice, with the origin's passed
        // alongside.
        var joiningVertices = false;
        if (destination.Origin != origin.Origin)
        {
            joiningVertices = true;
            Topology.DeleteVertex(handler, destination.Origin, origin.Origin);
        }

        var joiningLoops = false;
        if (destination.LeftFace != origin.LeftFace)
        {
            joiningLoops = true;
            Topology.DeleteFace(handler, destination.LeftFace, origin.LeftFace);
        }

        Topology.Splice(destination, origin);

        // If the vertices were already the same, the splice split that ring. The destination side
        // therefore gets a new vertex, and the origin vertex's AnEdge is pointed back at origin so
        // it stays within its own ring.
        if (!joiningVertices)
        {
            Topology.CreateVertex(handler, destination, origin.Origin);
            origin.Origin.AnEdge = origin;
        }

        // Same reasoning for loops: a split loop needs a new face on the destination side.
        if (!joiningLoops)
        {
            Topology.CreateFace(handler, destination, origin.LeftFace);
            origin.LeftFace.AnEdge = origin;
        }
    }

    /// <summary>
    /// If the faces on the two sides differ, they are merged first; if they are the same, detaching
    /// the edge splits that loop and a new face is created. An end vertex whose OriginNext points
    /// to itself is deleted; otherwise AnEdge pointers are moved off the edge before it is spliced
    /// out.
    /// </summary>
    public void RemoveEdge(StateHandlerBase handler, Topology.HalfEdge edge)
    {
        var sym = edge.Sym;

        var joiningLoops = false;
        if (edge.LeftFace != edge.GetRightFace())
        {
            joiningLoops = true;
            Topology.DeleteFace(handler, edge.LeftFace, edge.GetRightFace());
        }

        if (edge.OriginNext == edge)
        {
            Topology.DeleteVertex(handler, edge.Origin, null);
        }
        else
        {
            edge.GetRightFace().AnEdge = edge.GetOriginPrev();
            edge.Origin.AnEdge = edge.OriginNext;
            Topology.Splice(edge, edge.GetOriginPrev());
            if (!joiningLoops)
            {
                Topology.CreateFace(handler, edge, edge.LeftFace);
            }
        }

        // When the twin's end has no other edge, its vertex and its left face are deleted too.
        if (sym.OriginNext == sym)
        {
            Topology.DeleteVertex(handler, sym.Origin, null);
            Topology.DeleteFace(handler, sym.LeftFace, null);
        }
        else
        {
            edge.LeftFace.AnEdge = sym.GetOriginPrev();
            sym.Origin.AnEdge = sym.OriginNext;
            Topology.Splice(sym, sym.GetOriginPrev());
        }

        Topology.DeleteEdge(handler, edge);
    }

    /// <summary>
    /// Creates a new edge that follows the given edge in its loop and ends at a new vertex.
    /// </summary>
    public Topology.HalfEdge MakeEdge(StateHandlerBase handler, Topology.HalfEdge origin)
    {
        // The new edge is spliced into origin.LeftNext's ring and starts at origin's destination.
        // It gets a new vertex at its far end and has origin's left face on both sides.
        var edge = Topology.CreateEdge(handler, origin);
        var sym = edge.Sym;

        Topology.Splice(edge, origin.LeftNext);

        edge.Origin = origin.GetDestination();
        Topology.CreateVertex(handler, sym, edge.Origin);
        edge.LeftFace = sym.LeftFace = origin.LeftFace;

        return edge;
    }

    /// <summary>
    /// Splits the given edge in two by inserting a new vertex.
    /// </summary>
    public Topology.HalfEdge ConnectVertices(StateHandlerBase handler, Topology.HalfEdge origin)
    {
        // Uses the new edge's twin so that its origin is the fresh vertex. Origin's twin is moved
        // into that vertex's ring, so origin now ends there. The new piece copies origin's right
        // face and both winding values.
        var edge = this.MakeEdge(handler, origin).Sym;

        Topology.Splice(origin.Sym, origin.Sym.GetOriginPrev());
        Topology.Splice(origin.Sym, edge);

        origin.SetDestination(edge.Origin);
        edge.GetDestination().AnEdge = edge.Sym;
        edge.SetRightFace(origin.GetRightFace());
        edge.Winding = origin.Winding;
        edge.Sym.Winding = origin.Sym.Winding;

        return edge;
    }

    /// <summary>
    /// Creates a new edge from the destination of the first edge to the origin of the second edge.
    /// </summary>
    public Topology.HalfEdge JoinEdges(StateHandlerBase handler, Topology.HalfEdge origin, Topology.HalfEdge destination)
    {
        // If the two edges border different faces, the destination's face is merged into the
        // origin's; otherwise the new edge cuts one loop in two, and the edge side gets a new
        // face. That face's AnEdge is moved to the twin, which keeps it.
        var edge = Topology.CreateEdge(handler, origin);
        var sym = edge.Sym;

        var joiningLoops = false;
        if (destination.LeftFace != origin.LeftFace)
        {
            joiningLoops = true;
            Topology.DeleteFace(handler, destination.LeftFace, origin.LeftFace);
        }

        Topology.Splice(edge, origin.LeftNext);
        Topology.Splice(sym, destination);

        edge.Origin = origin.GetDestination();
        sym.Origin = destination.Origin;
        edge.LeftFace = sym.LeftFace = origin.LeftFace;

        origin.LeftFace.AnEdge = sym;

        if (!joiningLoops)
        {
            Topology.CreateFace(handler, edge, origin.LeftFace);
        }

        return edge;
    }

    /// <summary>
    /// Removes a face and every edge and vertex that no longer borders any face.
    /// </summary>
    public void RemoveLoop(StateHandlerBase handler, Topology.FaceLoop face)
    {
        // The walk starts at start.LeftNext and ends with start, reading LeftNext before each edge
        // can be deleted. LeftFace is cleared first, so an edge whose right side is also faceless
        // is removed, along with any vertex it leaves alone.
        var start = face.AnEdge;
        var next = start.LeftNext;
        Topology.HalfEdge edge;
        do
        {
            edge = next;
            next = edge.LeftNext;

            edge.LeftFace = null;
            if (edge.GetRightFace() == null)
            {
                if (edge.OriginNext == edge)
                {
                    Topology.DeleteVertex(handler, edge.Origin, null);
                }
                else
                {
                    edge.Origin.AnEdge = edge.OriginNext;
                    Topology.Splice(edge, edge.GetOriginPrev());
                }

                var sym = edge.Sym;
                if (sym.OriginNext == sym)
                {
                    Topology.DeleteVertex(handler, sym.Origin, null);
                }
                else
                {
                    sym.Origin.AnEdge = sym.OriginNext;
                    Topology.Splice(sym, sym.GetOriginPrev());
                }

                Topology.DeleteEdge(handler, edge);
            }
        } while (edge != start);

        // The face is then unlinked from the doubly linked face list and passed to Hydrate.
        var prevFace = face.Prev;
        var nextFace = face.Next;
        nextFace.Prev = prevFace;
        prevFace.Next = nextFace;

        handler.Hydrate(ref face);
    }

    /// <summary>
    /// Merges neighbouring inside faces while the result stays convex and within the vertex limit.
    /// </summary>
    public void MergeFaces(StateHandlerBase handler, int maxVerticesPerFace)
    {
        // The face list is circular with loopHead as its sentinel, so iteration starts at
        // loopHead.Next and stops on returning to loopHead.
        for (var face = this.loopHead.Next; face != this.loopHead; face = face.Next)
        {
            if (face.Inside)
            {
                var edge = face.AnEdge;
                var start = edge.Origin;

                while (true)
                {
                    var next = edge.LeftNext;
                    var sym = edge.Sym;

                    if (sym != null && sym.LeftFace != null && sym.LeftFace.Inside)
                    {
                        int currentCount = face.GetVertexCount();
                        int symCount = sym.LeftFace.GetVertexCount();
                        // The merged face shares two vertices, hence the minus two: a triangle
                        // plus a quadrilateral gives 3 + 4 - 2 = 5, which passes when the limit is
                        // 5 or more. The two IsCounterClockwise tests keep both corners at the
                        // removed edge's ends convex.
                        if (currentCount + symCount - 2 <= maxVerticesPerFace
                            && Geometry2.IsCounterClockwise(edge.GetLeftPrev().Origin, edge.Origin, sym.LeftNext.LeftNext.Origin)
                            && Geometry2.IsCounterClockwise(sym.GetLeftPrev().Origin, sym.Origin, edge.LeftNext.LeftNext.Origin))
                        {
                            // The walk resumes from sym's old LeftNext, and nulling edge skips the
                            // end check for this step because the edge is gone.
                            next = sym.LeftNext;
                            this.RemoveEdge(handler, sym);
                            edge = null;
                        }
                    }

                    // The walk ends when the next edge starts back at the face's first vertex.
                    if (edge != null && edge.LeftNext.Origin == start)
                    {
                        break;
                    }

                    edge = next;
                }
            }
        }
    }

    /// <summary>
    /// Calls are omitted unless DEBUG is defined. It walks each face loop and each vertex ring
    /// until it returns to the starting edge, and walks the half-edge list until it returns to the
    /// head.
    /// </summary>
    [Conditional("DEBUG")]
    public void CheckTopology()
    {
        Topology.FaceLoop face = this.loopHead;
        Topology.FaceLoop nextFace;
        Topology.HalfEdge edge;
        for (; (nextFace = face.Next) != this.loopHead; face = nextFace)
        {
            edge = nextFace.AnEdge;
            do
            {
                edge = edge.LeftNext;
            } while (edge != nextFace.AnEdge);
        }

        Topology.VertexRing vertex = this.vertexRingHead;
        Topology.VertexRing nextVertex;
        for (; (nextVertex = vertex.Next) != this.vertexRingHead; vertex = nextVertex)
        {
            edge = nextVertex.AnEdge;
            do
            {
                edge = edge.OriginNext;
            } while (edge != nextVertex.AnEdge);
        }

        Topology.HalfEdge halfEdge = this.halfEdgeHead;
        for (; (edge = halfEdge.Next) != this.halfEdgeHead; halfEdge = edge)
        {
        }
    }
}
