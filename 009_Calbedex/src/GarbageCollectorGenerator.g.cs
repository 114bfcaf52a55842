internal sealed partial class TriangulationMesh : global::IRegistrable<global::TriangulationMesh>
{
    internal global::PolygonTopology.Vertex Vertices;

    internal global::PolygonTopology.Loop Faces;

    internal global::PolygonTopology.Edge Edges;

    internal global::PolygonTopology.Edge SpareEdge;

    public void Detach(global::ComponentStore store)
    {
        global::PolygonTopology.Loop loop = Faces;
        global::PolygonTopology.Loop nextLoop = Faces;
        while (loop.Next != null)
        {
            nextLoop = loop.Next;
            store.SetValue<global::PolygonTopology.Loop>(ref loop);
            loop = nextLoop;
        }

        global::PolygonTopology.Vertex vertex = Vertices;
        global::PolygonTopology.Vertex nextVertex = Vertices;
        while (vertex.Next != null)
        {
            nextVertex = vertex.Next;
            store.SetValue<global::PolygonTopology.Vertex>(ref vertex);
            vertex = nextVertex;
        }

        global::PolygonTopology.Edge edge = Edges;
        global::PolygonTopology.Edge nextEdge = Edges;
        while (edge.Up != null)
        {
            nextEdge = edge.Up;
            store.SetValue<global::PolygonTopology.Edge>(ref edge.Link);
            store.SetValue<global::PolygonTopology.Edge>(ref edge);
            edge = nextEdge;
        }

        Vertices = null;
        Faces = null;
        Edges = SpareEdge = null;
    }

    public global::PolygonTopology.Edge CreateEdge(global::ComponentStore store)
    {
        global::PolygonTopology.Edge edge = global::PolygonTopology.InsertNode(store, Edges);
        global::PolygonTopology.dls(store, edge, Vertices);
        global::PolygonTopology.dls(store, edge.Link, Vertices);
        global::PolygonTopology.dlt(store, edge, Faces);
        return edge;
    }

    public void Splice(global::ComponentStore store, global::PolygonTopology.Edge source, global::PolygonTopology.Edge target)
    {
        if (source == target)
        {
            return;
        }

        bool segmentRemoved = false;
        if (target.Segment != source.Segment)
        {
            segmentRemoved = true;
            global::PolygonTopology.RemoveSegment(store, target.Segment, source.Segment);
        }

        bool loopRemoved = false;
        if (target.Loop != source.Loop)
        {
            loopRemoved = true;
            global::PolygonTopology.RemoveLoop(store, target.Loop, source.Loop);
        }

        global::PolygonTopology.SwapNodes(target, source);
        if (!segmentRemoved)
        {
            global::PolygonTopology.dls(store, target, source.Segment);
            source.Segment.Head = source;
        }

        if (!loopRemoved)
        {
            global::PolygonTopology.dlt(store, target, source.Loop);
            source.Loop.Node = source;
        }
    }

    public void DeleteEdge(global::ComponentStore store, global::PolygonTopology.Edge edge)
    {
        global::PolygonTopology.Edge twin = edge.Link;
        bool loopRemoved = false;
        if (edge.Loop != edge.GetLoop())
        {
            loopRemoved = true;
            global::PolygonTopology.RemoveLoop(store, edge.Loop, edge.GetLoop());
        }

        if (edge.Right == edge)
        {
            global::PolygonTopology.RemoveSegment(store, edge.Segment, null);
        }
        else
        {
            edge.GetLoop().Node = edge.GetLeft();
            edge.Segment.Head = edge.Right;
            global::PolygonTopology.SwapNodes(edge, edge.GetLeft());
            if (!loopRemoved)
            {
                global::PolygonTopology.dlt(store, edge, edge.Loop);
            }
        }

        if (twin.Right == twin)
        {
            global::PolygonTopology.RemoveSegment(store, twin.Segment, null);
            global::PolygonTopology.RemoveLoop(store, twin.Loop, null);
        }
        else
        {
            edge.Loop.Node = twin.GetLeft();
            twin.Segment.Head = twin.Right;
            global::PolygonTopology.SwapNodes(twin, twin.GetLeft());
        }

        global::PolygonTopology.RemoveNode(store, edge);
    }

    public global::PolygonTopology.Edge Connect(global::ComponentStore store, global::PolygonTopology.Edge source)
    {
        global::PolygonTopology.Edge edge = global::PolygonTopology.InsertNode(store, source);
        global::PolygonTopology.Edge twin = edge.Link;
        global::PolygonTopology.SwapNodes(edge, source.Left);
        edge.Segment = source.GetSegment();
        global::PolygonTopology.dls(store, twin, edge.Segment);
        edge.Loop = (twin.Loop = source.Loop);
        return edge;
    }

    public global::PolygonTopology.Edge Flip(global::ComponentStore store, global::PolygonTopology.Edge source)
    {
        global::PolygonTopology.Edge edge = Connect(store, source).Link;
        global::PolygonTopology.SwapNodes(source.Link, source.Link.GetLeft());
        global::PolygonTopology.SwapNodes(source.Link, edge);
        source.SetSegment(edge.Segment);
        edge.GetSegment().Head = edge.Link;
        edge.SetLoop(source.GetLoop());
        edge.Depth = source.Depth;
        edge.Link.Depth = source.Link.Depth;
        return edge;
    }

    public global::PolygonTopology.Edge ConnectEdges(global::ComponentStore store, global::PolygonTopology.Edge source, global::PolygonTopology.Edge target)
    {
        global::PolygonTopology.Edge edge = global::PolygonTopology.InsertNode(store, source);
        global::PolygonTopology.Edge twin = edge.Link;
        bool loopRemoved = false;
        if (target.Loop != source.Loop)
        {
            loopRemoved = true;
            global::PolygonTopology.RemoveLoop(store, target.Loop, source.Loop);
        }

        global::PolygonTopology.SwapNodes(edge, source.Left);
        global::PolygonTopology.SwapNodes(twin, target);
        edge.Segment = source.GetSegment();
        twin.Segment = target.Segment;
        edge.Loop = (twin.Loop = source.Loop);
        source.Loop.Node = twin;
        if (!loopRemoved)
        {
            global::PolygonTopology.dlt(store, edge, source.Loop);
        }

        return edge;
    }

    public void RemoveFace(global::ComponentStore store, global::PolygonTopology.Loop face)
    {
        global::PolygonTopology.Edge start = face.Node;
        global::PolygonTopology.Edge next = start.Left;
        global::PolygonTopology.Edge edge;
        do
        {
            edge = next;
            next = edge.Left;
            edge.Loop = null;
            if (edge.GetLoop() == null)
            {
                if (edge.Right == edge)
                {
                    global::PolygonTopology.RemoveSegment(store, edge.Segment, null);
                }
                else
                {
                    edge.Segment.Head = edge.Right;
                    global::PolygonTopology.SwapNodes(edge, edge.GetLeft());
                }

                global::PolygonTopology.Edge twin = edge.Link;
                if (twin.Right == twin)
                {
                    global::PolygonTopology.RemoveSegment(store, twin.Segment, null);
                }
                else
                {
                    twin.Segment.Head = twin.Right;
                    global::PolygonTopology.SwapNodes(twin, twin.GetLeft());
                }

                global::PolygonTopology.RemoveNode(store, edge);
            }
        }
        while (edge != start);

        global::PolygonTopology.Loop previous = face.Previous;
        global::PolygonTopology.Loop following = face.Next;
        following.Previous = previous;
        previous.Next = following;
        store.SetValue<global::PolygonTopology.Loop>(ref face);
    }

    public void RemoveRedundantEdges(global::ComponentStore store, int maxNodes)
    {
        for (global::PolygonTopology.Loop face = Faces.Next; face != Faces; face = face.Next)
        {
            if (face.IsHole)
            {
                global::PolygonTopology.Edge edge = face.Node;
                global::PolygonTopology.Vertex start = edge.Segment;
                while (true)
                {
                    global::PolygonTopology.Edge nextEdge = edge.Left;
                    global::PolygonTopology.Edge twin = edge.Link;
                    if (twin != null && twin.Loop != null && twin.Loop.IsHole)
                    {
                        int count = face.CountNodes();
                        int otherCount = twin.Loop.CountNodes();
                        if (count + otherCount - 2 <= maxNodes && global::GeometryUtil2.IsCounterClockwise(edge.GetRightNeighbor().Segment, edge.Segment, twin.Left.Left.Segment) && global::GeometryUtil2.IsCounterClockwise(twin.GetRightNeighbor().Segment, twin.Segment, edge.Left.Left.Segment))
                        {
                            nextEdge = twin.Left;
                            DeleteEdge(store, twin);
                            edge = null;
                        }
                    }

                    if (edge != null && edge.Left.Segment == start)
                    {
                        break;
                    }

                    edge = nextEdge;
                }
            }
        }
    }

    [global::System.Diagnostics.Conditional("DEBUG")]
    public void ValidateStructure()
    {
        global::PolygonTopology.Loop face = Faces;
        global::PolygonTopology.Loop nextFace;
        global::PolygonTopology.Edge edge;
        for (; (nextFace = face.Next) != Faces; face = nextFace)
        {
            edge = nextFace.Node;
            do
            {
                edge = edge.Left;
            }
            while (edge != nextFace.Node);
        }

        global::PolygonTopology.Vertex vertex = Vertices;
        global::PolygonTopology.Vertex nextVertex;
        for (; (nextVertex = vertex.Next) != Vertices; vertex = nextVertex)
        {
            edge = nextVertex.Head;
            do
            {
                edge = edge.Right;
            }
            while (edge != nextVertex.Head);
        }

        global::PolygonTopology.Edge current = Edges;
        for (; (edge = current.Up) != Edges; current = edge)
        {
        }
    }
}
