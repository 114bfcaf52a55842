using System.Diagnostics;

/// <summary>
/// Faces, vertices and edges sit in rings starting at FaceHead, VertexHead and EdgeHead. Traversals
/// start at the head's successor and stop when they come back to the head.
/// </summary>
internal sealed class QuadEdgeMesh : cr<QuadEdgeMesh>
{
	internal QuadEdges.ci VertexHead;

	internal QuadEdges.ch FaceHead;

	internal QuadEdges.cf EdgeHead;

	internal QuadEdges.cf EdgeTail;

	public void ReleaseAll(EntityStoreBase store)
	{
		QuadEdges.ch face = FaceHead;
		QuadEdges.ch nextFace = FaceHead;
		while (face.cte != null)
		{
			// The successor is read before RefreshItem, because that call takes the node by ref
			// and may change the variable.
			nextFace = face.cte;
			store.RefreshItem<QuadEdges.ch>(ref face);
			face = nextFace;
		}

		QuadEdges.ci vertex = VertexHead;
		QuadEdges.ci nextVertex = VertexHead;
		for (; vertex.ctm != null; vertex = nextVertex)
		{
			nextVertex = vertex.ctm;
			store.RefreshItem<QuadEdges.ci>(ref vertex);
		}

		QuadEdges.cf edge = EdgeHead;
		QuadEdges.cf nextEdge = EdgeHead;
		for (; edge.csa != null; edge = nextEdge)
		{
			nextEdge = edge.csa;
			// Each edge's partner csb is released together with it, so the pair goes back to the
			// store as a unit.
			store.RefreshItem<QuadEdges.cf>(ref edge.csb);
			store.RefreshItem<QuadEdges.cf>(ref edge);
		}

		VertexHead = null;
		FaceHead = null;
		EdgeHead = EdgeTail = null;
	}

	public QuadEdges.cf MakeEdge(EntityStoreBase store)
	{
		QuadEdges.cf edge = QuadEdges.cru(store, EdgeHead);
		QuadEdges.crs(store, edge, VertexHead);
		QuadEdges.crs(store, edge.csb, VertexHead);
		QuadEdges.crt(store, edge, FaceHead);
		return edge;
	}

	public void Splice(EntityStoreBase store, QuadEdges.cf first, QuadEdges.cf second)
	{
		if (first == second)
		{
			return;
		}

		bool sameVertex = false;

		// If the two origins differ, crw merges them. If they are the same, second gets first's
		// vertex after crr, and first becomes that vertex's ctn.
		if (second.cse != first.cse)
		{
			sameVertex = true;
			QuadEdges.crw(store, second.cse, first.cse);
		}

		bool sameFace = false;

		if (second.csf != first.csf)
		{
			sameFace = true;
			QuadEdges.crx(store, second.csf, first.csf);
		}

		QuadEdges.crr(second, first);

		if (!sameVertex)
		{
			QuadEdges.crs(store, second, first.cse);
			first.cse.ctn = first;
		}
		if (!sameFace)
		{
			QuadEdges.crt(store, second, first.csf);
			first.csf.ctf = first;
		}
	}

	public void DeleteEdge(EntityStoreBase store, QuadEdges.cf edge)
	{
		QuadEdges.cf sym = edge.csb;
		bool facesJoined = false;

		if (edge.csf != edge.csi())
		{
			facesJoined = true;
			QuadEdges.crx(store, edge.csf, edge.csi());
		}

		// An edge that is alone around its origin leaves the vertex with no edges, so the vertex
		// is released.
		if (edge.csc == edge)
		{
			QuadEdges.crw(store, edge.cse, null);
		}
		else
		{
			// The face and vertex are pointed away from this edge before crr unlinks it, so
			// neither still refers to a deleted edge.
			edge.csi().ctf = edge.csm();
			edge.cse.ctn = edge.csc;
			QuadEdges.crr(edge, edge.csm());
			if (!facesJoined)
			{
				QuadEdges.crt(store, edge, edge.csf);
			}
		}

		if (sym.csc == sym)
		{
			QuadEdges.crw(store, sym.cse, null);
			QuadEdges.crx(store, sym.csf, null);
		}
		else
		{
			edge.csf.ctf = sym.csm();
			sym.cse.ctn = sym.csc;
			QuadEdges.crr(sym, sym.csm());
		}

		// The edge is freed only after every face and vertex reference has been moved off it.
		QuadEdges.crv(store, edge);
	}

	public QuadEdges.cf ConnectEdges(EntityStoreBase store, QuadEdges.cf edge)
	{
		QuadEdges.cf newEdge = QuadEdges.cru(store, edge);
		QuadEdges.cf sym = newEdge.csb;
		QuadEdges.crr(newEdge, edge.csd);
		newEdge.cse = edge.csk();
		QuadEdges.crs(store, sym, newEdge.cse);
		newEdge.csf = sym.csf = edge.csf;
		return newEdge;
	}

	public QuadEdges.cf DuplicateEdge(EntityStoreBase store, QuadEdges.cf edge)
	{
		QuadEdges.cf newEdge = ConnectEdges(store, edge).csb;
		QuadEdges.crr(edge.csb, edge.csb.csm());
		QuadEdges.crr(edge.csb, newEdge);
		edge.csl(newEdge.cse);
		newEdge.csk().ctn = newEdge.csb;
		newEdge.csj(edge.csi());
		newEdge.csh = edge.csh;
		newEdge.csb.csh = edge.csb.csh;
		return newEdge;
	}

	public QuadEdges.cf ConnectVertices(EntityStoreBase store, QuadEdges.cf from, QuadEdges.cf to)
	{
		QuadEdges.cf newEdge = QuadEdges.cru(store, from);
		QuadEdges.cf sym = newEdge.csb;
		bool facesJoined = false;

		if (to.csf != from.csf)
		{
			facesJoined = true;
			QuadEdges.crx(store, to.csf, from.csf);
		}

		QuadEdges.crr(newEdge, from.csd);
		QuadEdges.crr(sym, to);
		newEdge.cse = from.csk();
		sym.cse = to.cse;
		newEdge.csf = sym.csf = from.csf;
		from.csf.ctf = sym;

		if (!facesJoined)
		{
			QuadEdges.crt(store, newEdge, from.csf);
		}
		return newEdge;
	}

	public void RemoveFace(EntityStoreBase store, QuadEdges.ch face)
	{
		QuadEdges.cf start = face.ctf;
		QuadEdges.cf next = start.csd;
		QuadEdges.cf edge;
		QuadEdges.cf sym;
		do
		{
			edge = next;
			// next is read before the edge can be freed. Edges with no face on the other side are
			// deleted outright; the rest only lose this face.
			next = edge.csd;
			edge.csf = null;
			if (edge.csi() == null)
			{
				if (edge.csc == edge)
				{
					QuadEdges.crw(store, edge.cse, null);
				}
				else
				{
					edge.cse.ctn = edge.csc;
					QuadEdges.crr(edge, edge.csm());
				}

				sym = edge.csb;
				if (sym.csc == sym)
				{
					QuadEdges.crw(store, sym.cse, null);
				}
				else
				{
					sym.cse.ctn = sym.csc;
					QuadEdges.crr(sym, sym.csm());
				}

				QuadEdges.crv(store, edge);
			}
		} while (edge != start);

		// Unlinks the face from its ring and then releases it.
		QuadEdges.ch previousFace = face.ctd;
		QuadEdges.ch nextFace = face.cte;
		nextFace.ctd = previousFace;
		previousFace.cte = nextFace;
		store.RefreshItem<QuadEdges.ch>(ref face);
	}

	public void OptimizeEdges(EntityStoreBase store, int maxEdgeCount)
	{
		for (QuadEdges.ch face = FaceHead.cte; face != FaceHead; face = face.cte)
		{
			if (face.ctj)
			{
				QuadEdges.cf edge = face.ctf;
				QuadEdges.ci startVertex = edge.cse;
				while (true)
				{
					QuadEdges.cf nextEdge = edge.csd;
					QuadEdges.cf sym = edge.csb;
					if (sym != null && sym.csf != null && sym.csf.ctj)
					{
						int edgeCount = face.ctk();
						int otherEdgeCount = sym.csf.ctk();
						// The shared edge counts on both faces. For example, faces of 4 and 5
						// edges merge into 4+5-2=7 edges, which is refused when maxEdgeCount is 6.
						// Both endpoint checks with ada.iir must also pass.
						if (edgeCount + otherEdgeCount - 2 <= maxEdgeCount && ada.iir(edge.cso().cse, edge.cse, sym.csd.csd.cse) && ada.iir(sym.cso().cse, sym.cse, edge.csd.csd.cse))
						{
							// The next edge is taken from sym before DeleteEdge removes it.
							// Setting edge to null skips the stop test for this step.
							nextEdge = sym.csd;
							DeleteEdge(store, sym);
							edge = null;
						}
					}

					if (edge != null && edge.csd.cse == startVertex)
					{
						break;
					}
					edge = nextEdge;
				}
			}
		}
	}

	/// <summary>
	/// Calls are dropped unless DEBUG is defined. A broken ring shows up as an endless loop or a
	/// null dereference, not as a return value.
	/// </summary>
	[Conditional("DEBUG")]
	public void CheckIntegrity()
	{
		QuadEdges.ch face = FaceHead;
		QuadEdges.ch nextFace;
		QuadEdges.cf edge;
		for (; (nextFace = face.cte) != FaceHead; face = nextFace)
		{
			edge = nextFace.ctf;
			do
			{
				edge = edge.csd;
			} while (edge != nextFace.ctf);
		}

		QuadEdges.ci vertex = VertexHead;
		QuadEdges.ci nextVertex;
		for (; (nextVertex = vertex.ctm) != VertexHead; vertex = nextVertex)
		{
			edge = nextVertex.ctn;
			do
			{
				edge = edge.csc;
			} while (edge != nextVertex.ctn);
		}

		QuadEdges.cf currentEdge = EdgeHead;
		for (; (edge = currentEdge.csa) != EdgeHead; currentEdge = edge)
		{
		}
	}
}
