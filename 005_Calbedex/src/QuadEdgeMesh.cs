/*
 * Keeps a half-edge mesh whose vertex, face and edge lists start at the head fields. Each
 * half-edge has a Sym partner and is chained around its origin by OriginNext and around its left
 * face by LeftNext. The public methods add, split, splice and delete edges. Where they unlink an
 * edge, they first move a face's or vertex's AnEdge onto an edge that stays. Records are created
 * through, and handed back to, the EntityStoreBase passed in.
 */
using System.Diagnostics;

internal sealed class QuadEdgeMesh : cr<QuadEdgeMesh>
{
	internal QuadEdges.VertexRing VertexHead;

	internal QuadEdges.FaceLoop FaceHead;

	internal QuadEdges.HalfEdge EdgeHead;

	internal QuadEdges.HalfEdge EdgeTail;

	/// <summary>
	/// Hands each list entry whose Next is non-null to store.RefreshItem, then drops all four
	/// heads. Next is read first because the entry is passed by ref.
	/// </summary>
	public void ReleaseAll(EntityStoreBase store)
	{
		QuadEdges.FaceLoop face = FaceHead;
		QuadEdges.FaceLoop nextFace = FaceHead;
		while (face.Next != null)
		{
			nextFace = face.Next;
			store.RefreshItem<QuadEdges.FaceLoop>(ref face);
			face = nextFace;
		}

		QuadEdges.VertexRing vertex = VertexHead;
		QuadEdges.VertexRing nextVertex = VertexHead;
		for (; vertex.Next != null; vertex = nextVertex)
		{
			nextVertex = vertex.Next;
			store.RefreshItem<QuadEdges.VertexRing>(ref vertex);
		}

		QuadEdges.HalfEdge edge = EdgeHead;
		QuadEdges.HalfEdge nextEdge = EdgeHead;
		for (; edge.Next != null; edge = nextEdge)
		{
			nextEdge = edge.Next;
			// Each edge's partner Sym is released together with it, so the pair goes back to the
			// store as a unit.
			store.RefreshItem<QuadEdges.HalfEdge>(ref edge.Sym);
			store.RefreshItem<QuadEdges.HalfEdge>(ref edge);
		}

		VertexHead = null;
		FaceHead = null;
		EdgeHead = EdgeTail = null;
	}

	/// <summary>
	/// Creates an isolated edge pair with its own vertex at each end and one new face on its left.
	/// </summary>
	public QuadEdges.HalfEdge MakeEdge(EntityStoreBase store)
	{
		QuadEdges.HalfEdge edge = QuadEdges.CreateEdge(store, EdgeHead);
		QuadEdges.CreateVertex(store, edge, VertexHead);
		QuadEdges.CreateVertex(store, edge.Sym, VertexHead);
		QuadEdges.CreateFace(store, edge, FaceHead);
		return edge;
	}

	/// <summary>
	/// Merges the two origins and the two left faces when they differ, then calls QuadEdges.Splice.
	/// Where an origin or a face was shared, the splice separates it and new records are made.
	/// </summary>
	public void Splice(EntityStoreBase store, QuadEdges.HalfEdge first, QuadEdges.HalfEdge second)
	{
		if (first == second)
		{
			return;
		}

		bool sameVertex = false;

		// If the two origins differ, DeleteVertex merges them. If they are the same, second gets first's
		// vertex after Splice, and first becomes that vertex's AnEdge.
		if (second.Origin != first.Origin)
		{
			sameVertex = true;
			QuadEdges.DeleteVertex(store, second.Origin, first.Origin);
		}

		bool sameFace = false;

		if (second.LeftFace != first.LeftFace)
		{
			sameFace = true;
			QuadEdges.DeleteFace(store, second.LeftFace, first.LeftFace);
		}

		QuadEdges.Splice(second, first);

		if (!sameVertex)
		{
			QuadEdges.CreateVertex(store, second, first.Origin);
			first.Origin.AnEdge = first;
		}
		if (!sameFace)
		{
			QuadEdges.CreateFace(store, second, first.LeftFace);
			first.LeftFace.AnEdge = first;
		}
	}

	/// <summary>
	/// Merges the two side faces if they differ. Then detaches each end of the edge, deleting a
	/// vertex whose only edge it was, and finally releases the pair.
	/// </summary>
	public void DeleteEdge(EntityStoreBase store, QuadEdges.HalfEdge edge)
	{
		QuadEdges.HalfEdge sym = edge.Sym;
		bool facesJoined = false;

		if (edge.LeftFace != edge.GetRightFace())
		{
			facesJoined = true;
			QuadEdges.DeleteFace(store, edge.LeftFace, edge.GetRightFace());
		}

		if (edge.OriginNext == edge)
		{
			QuadEdges.DeleteVertex(store, edge.Origin, null);
		}
		else
		{
			// The face and vertex are pointed away from this edge before Splice unlinks it, so
			// neither still refers to a deleted edge.
			edge.GetRightFace().AnEdge = edge.GetOriginPrev();
			edge.Origin.AnEdge = edge.OriginNext;
			QuadEdges.Splice(edge, edge.GetOriginPrev());
			// With one face on both sides, removing the edge splits its loop, so the part left on
			// edge gets a new face.
			if (!facesJoined)
			{
				QuadEdges.CreateFace(store, edge, edge.LeftFace);
			}
		}

		// Sym being alone here means the pair is fully detached, so its vertex and its own face
		// loop go too.
		if (sym.OriginNext == sym)
		{
			QuadEdges.DeleteVertex(store, sym.Origin, null);
			QuadEdges.DeleteFace(store, sym.LeftFace, null);
		}
		else
		{
			edge.LeftFace.AnEdge = sym.GetOriginPrev();
			sym.Origin.AnEdge = sym.OriginNext;
			QuadEdges.Splice(sym, sym.GetOriginPrev());
		}

		QuadEdges.DeleteEdge(store, edge);
	}

	/// <summary>
	/// Appends an edge after edge in its left loop, running from edge's destination to a new
	/// vertex, with both sides in edge's left face.
	/// </summary>
	public QuadEdges.HalfEdge ConnectEdges(EntityStoreBase store, QuadEdges.HalfEdge edge)
	{
		QuadEdges.HalfEdge newEdge = QuadEdges.CreateEdge(store, edge);
		QuadEdges.HalfEdge sym = newEdge.Sym;
		QuadEdges.Splice(newEdge, edge.LeftNext);
		newEdge.Origin = edge.GetDestination();
		QuadEdges.CreateVertex(store, sym, newEdge.Origin);
		newEdge.LeftFace = sym.LeftFace = edge.LeftFace;
		return newEdge;
	}

	/// <summary>
	/// Splits edge at a new vertex. Afterwards edge ends there, and the returned edge runs from it
	/// to the old destination with the same right face and windings.
	/// </summary>
	public QuadEdges.HalfEdge DuplicateEdge(EntityStoreBase store, QuadEdges.HalfEdge edge)
	{
		QuadEdges.HalfEdge newEdge = ConnectEdges(store, edge).Sym;
		QuadEdges.Splice(edge.Sym, edge.Sym.GetOriginPrev());
		QuadEdges.Splice(edge.Sym, newEdge);
		edge.SetDestination(newEdge.Origin);
		newEdge.GetDestination().AnEdge = newEdge.Sym;
		newEdge.SetRightFace(edge.GetRightFace());
		newEdge.Winding = edge.Winding;
		newEdge.Sym.Winding = edge.Sym.Winding;
		return newEdge;
	}

	/// <summary>
	/// Adds an edge from from's destination to to's origin. Distinct left faces are merged into
	/// one. A single shared face is split instead, with newEdge's side getting a new face and sym
	/// keeping the old one.
	/// </summary>
	public QuadEdges.HalfEdge ConnectVertices(EntityStoreBase store, QuadEdges.HalfEdge from, QuadEdges.HalfEdge to)
	{
		QuadEdges.HalfEdge newEdge = QuadEdges.CreateEdge(store, from);
		QuadEdges.HalfEdge sym = newEdge.Sym;
		bool facesJoined = false;

		if (to.LeftFace != from.LeftFace)
		{
			facesJoined = true;
			QuadEdges.DeleteFace(store, to.LeftFace, from.LeftFace);
		}

		QuadEdges.Splice(newEdge, from.LeftNext);
		QuadEdges.Splice(sym, to);
		newEdge.Origin = from.GetDestination();
		sym.Origin = to.Origin;
		newEdge.LeftFace = sym.LeftFace = from.LeftFace;
		from.LeftFace.AnEdge = sym;

		if (!facesJoined)
		{
			QuadEdges.CreateFace(store, newEdge, from.LeftFace);
		}
		return newEdge;
	}

	/// <summary>
	/// Clears face from its loop's edges. An edge with no face on either side is then removed,
	/// along with any vertex it leaves empty. Finally the face is unlinked and released.
	/// </summary>
	public void RemoveFace(EntityStoreBase store, QuadEdges.FaceLoop face)
	{
		QuadEdges.HalfEdge start = face.AnEdge;
		QuadEdges.HalfEdge next = start.LeftNext;
		QuadEdges.HalfEdge edge;
		QuadEdges.HalfEdge sym;
		// Starting at start.LeftNext makes start the last edge handled, which ends the loop. next
		// is read before edge can be deleted.
		do
		{
			edge = next;
			next = edge.LeftNext;
			edge.LeftFace = null;
			if (edge.GetRightFace() == null)
			{
				if (edge.OriginNext == edge)
				{
					QuadEdges.DeleteVertex(store, edge.Origin, null);
				}
				else
				{
					edge.Origin.AnEdge = edge.OriginNext;
					QuadEdges.Splice(edge, edge.GetOriginPrev());
				}

				sym = edge.Sym;
				if (sym.OriginNext == sym)
				{
					QuadEdges.DeleteVertex(store, sym.Origin, null);
				}
				else
				{
					sym.Origin.AnEdge = sym.OriginNext;
					QuadEdges.Splice(sym, sym.GetOriginPrev());
				}

				QuadEdges.DeleteEdge(store, edge);
			}
		} while (edge != start);

		QuadEdges.FaceLoop previousFace = face.Prev;
		QuadEdges.FaceLoop nextFace = face.Next;
		nextFace.Prev = previousFace;
		previousFace.Next = nextFace;
		store.RefreshItem<QuadEdges.FaceLoop>(ref face);
	}

	public void OptimizeEdges(EntityStoreBase store, int maxEdgeCount)
	{
		for (QuadEdges.FaceLoop face = FaceHead.Next; face != FaceHead; face = face.Next)
		{
			if (face.Inside)
			{
				QuadEdges.HalfEdge edge = face.AnEdge;
				QuadEdges.VertexRing startVertex = edge.Origin;
				while (true)
				{
					QuadEdges.HalfEdge nextEdge = edge.LeftNext;
					QuadEdges.HalfEdge sym = edge.Sym;
					if (sym != null && sym.LeftFace != null && sym.LeftFace.Inside)
					{
						int edgeCount = face.GetVertexCount();
						int otherEdgeCount = sym.LeftFace.GetVertexCount();
						// The shared edge counts on both faces. For example, faces of 4 and 5
						// edges merge into 4+5-2=7 edges, which is refused when maxEdgeCount is 6.
						// Both endpoint checks with ada.IsCounterClockwise must also pass.
						if (edgeCount + otherEdgeCount - 2 <= maxEdgeCount && ada.IsCounterClockwise(edge.GetLeftPrev().Origin, edge.Origin, sym.LeftNext.LeftNext.Origin) && ada.IsCounterClockwise(sym.GetLeftPrev().Origin, sym.Origin, edge.LeftNext.LeftNext.Origin))
						{
							// The walk carries on into the absorbed face's edges. Nulling edge
							// skips the end test for the deleted edge.
							nextEdge = sym.LeftNext;
							DeleteEdge(store, sym);
							edge = null;
						}
					}

					if (edge != null && edge.LeftNext.Origin == startVertex)
					{
						break;
					}
					edge = nextEdge;
				}
			}
		}
	}

	/// <summary>
	/// Calls are compiled out unless DEBUG is defined. The method only follows every face loop,
	/// vertex ring and the edge list back to their start.
	/// </summary>
	[Conditional("DEBUG")]
	public void CheckIntegrity()
	{
		QuadEdges.FaceLoop face = FaceHead;
		QuadEdges.FaceLoop nextFace;
		QuadEdges.HalfEdge edge;
		for (; (nextFace = face.Next) != FaceHead; face = nextFace)
		{
			edge = nextFace.AnEdge;
			do
			{
				edge = edge.LeftNext;
			} while (edge != nextFace.AnEdge);
		}

		QuadEdges.VertexRing vertex = VertexHead;
		QuadEdges.VertexRing nextVertex;
		for (; (nextVertex = vertex.Next) != VertexHead; vertex = nextVertex)
		{
			edge = nextVertex.AnEdge;
			do
			{
				edge = edge.OriginNext;
			} while (edge != nextVertex.AnEdge);
		}

		QuadEdges.HalfEdge currentEdge = EdgeHead;
		for (; (edge = currentEdge.Next) != EdgeHead; currentEdge = edge)
		{
		}
	}
}
