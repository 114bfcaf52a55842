/// <summary>
/// Owns the heads of three linked structures, edgeRing, faceRing and vertexTree, and edits them
/// through mv helpers that take an EntityProvider for allocation and release. Nodes come in twin
/// pairs reached through eyb. Each node refers to an eye record and an eyf record. eyd links walk
/// the cycle that starts at an eyf record's ezo, and eyc links walk the cycle that starts at an eye
/// record's ezb. Each edit merges or re-points those records before calling SwapNodes, so the order
/// of steps matters.
/// </summary>
internal sealed class TopologyEditor : ISyncable<TopologyEditor>
{
	internal mv.mx edgeRing;

	internal mv.mz faceRing;

	internal mv.mw vertexTree;

	internal mv.mw spareVertex;

	public void Detach(EntityProvider provider)
	{
		// Each chain is walked forward through its next link, releasing the node it leaves. The
		// walk stops at the first node whose next link is null.
		mv.mz face = faceRing;
		mv.mz nextFace = faceRing;
		while (face.ezn != null)
		{
			nextFace = face.ezn;
			provider.Release<mv.mz>(ref face);
			face = nextFace;
		}
		mv.mx edge = edgeRing;
		mv.mx nextEdge = edgeRing;
		while (edge.eza != null)
		{
			nextEdge = edge.eza;
			provider.Release<mv.mx>(ref edge);
			edge = nextEdge;
		}
		mv.mw node = vertexTree;
		mv.mw nextNode = vertexTree;
		while (node.eya != null)
		{
			nextNode = node.eya;
			// Each vertexTree entry releases its eyb twin before releasing itself.
			provider.Release<mv.mw>(ref node.eyb);
			provider.Release<mv.mw>(ref node);
			node = nextNode;
		}
		// The fields are cleared so that the editor keeps no released objects.
		edgeRing = null;
		faceRing = null;
		vertexTree = (spareVertex = null);
	}

	/// <summary>
	/// Inserts a node pair into vertexTree, registers both twins with edgeRing through exs and the
	/// first twin with faceRing through ext, and returns the first twin.
	/// </summary>
	public mv.mw InsertVertex(EntityProvider provider)
	{
		mv.mw node = mv.InsertNode(provider, vertexTree);
		mv.exs(provider, node, edgeRing);
		mv.exs(provider, node.eyb, edgeRing);
		mv.ext(provider, node, faceRing);
		return node;
	}

	/// <summary>
	/// Joins source into target's cycles. Differing eye or eyf records are merged with
	/// RemoveSegment or RemoveLoop before SwapNodes runs. When a record was already shared, source
	/// is registered with it again after the swap and target becomes its start node. Passing the
	/// same node twice does nothing.
	/// </summary>
	public void MergeNodes(EntityProvider provider, mv.mw target, mv.mw source)
	{
		if (target == source)
		{
			return;
		}
		bool edgesMerged = false;
		if (source.eye != target.eye)
		{
			edgesMerged = true;
			mv.RemoveSegment(provider, source.eye, target.eye);
		}
		bool facesMerged = false;
		if (source.eyf != target.eyf)
		{
			facesMerged = true;
			mv.RemoveLoop(provider, source.eyf, target.eyf);
		}
		mv.SwapNodes(source, target);
		if (!edgesMerged)
		{
			mv.exs(provider, source, target.eye);
			target.eye.ezb = target;
		}
		if (!facesMerged)
		{
			mv.ext(provider, source, target.eyf);
			target.eyf.ezo = target;
		}
	}

	/// <summary>
	/// Unlinks a node and its twin, then frees them. If the node's eyf differs from its loop, the
	/// two records are merged first. A node alone in its eyc cycle takes its eye record with it;
	/// otherwise that record's start moves to the next node in the cycle before the swap. A lone
	/// twin also drops its eyf record.
	/// </summary>
	public void RemoveNode(EntityProvider provider, mv.mw node)
	{
		mv.mw twin = node.eyb;
		bool facesMerged = false;
		if (node.eyf != node.GetLoop())
		{
			facesMerged = true;
			mv.RemoveLoop(provider, node.eyf, node.GetLoop());
		}
		if (node.eyc == node)
		{
			mv.RemoveSegment(provider, node.eye, null);
		}
		else
		{
			node.GetLoop().ezo = node.GetLeft();
			node.eye.ezb = node.eyc;
			mv.SwapNodes(node, node.GetLeft());
			if (!facesMerged)
			{
				mv.ext(provider, node, node.eyf);
			}
		}
		if (twin.eyc == twin)
		{
			mv.RemoveSegment(provider, twin.eye, null);
			mv.RemoveLoop(provider, twin.eyf, null);
		}
		else
		{
			node.eyf.ezo = twin.GetLeft();
			twin.eye.ezb = twin.eyc;
			mv.SwapNodes(twin, twin.GetLeft());
		}
		mv.RemoveNode(provider, node);
	}

	/// <summary>
	/// Inserts a new pair after node and splices the new node in at node.eyd. The new node shares
	/// node's segment, its twin is registered on that segment, and both take node's eyf record.
	/// </summary>
	public mv.mw RotateLeft(EntityProvider provider, mv.mw node)
	{
		mv.mw created = mv.InsertNode(provider, node);
		mv.mw twin = created.eyb;
		mv.SwapNodes(created, node.eyd);
		created.eye = node.GetSegment();
		mv.exs(provider, twin, created.eye);
		created.eyf = (twin.eyf = node.eyf);
		return created;
	}

	/// <summary>
	/// Builds on RotateLeft, then re-links node's twin and the new twin so that node takes the new
	/// twin's eye. The new pair copies loop and eyh values from node and node's twin, and the new
	/// twin is returned.
	/// </summary>
	public mv.mw RotateLeftDouble(EntityProvider provider, mv.mw node)
	{
		mv.mw twin = RotateLeft(provider, node).eyb;
		mv.SwapNodes(node.eyb, node.eyb.GetLeft());
		mv.SwapNodes(node.eyb, twin);
		node.SetSegment(twin.eye);
		twin.GetSegment().ezb = twin.eyb;
		twin.SetLoop(node.GetLoop());
		twin.eyh = node.eyh;
		twin.eyb.eyh = node.eyb.eyh;
		return twin;
	}

	/// <summary>
	/// Works like RotateLeft, but also splices the twin in at other. Differing eyf records of node
	/// and other are merged first, and the twin becomes the start of node's eyf record.
	/// </summary>
	public mv.mw RotateRight(EntityProvider provider, mv.mw node, mv.mw other)
	{
		mv.mw created = mv.InsertNode(provider, node);
		mv.mw twin = created.eyb;
		bool facesMerged = false;
		if (other.eyf != node.eyf)
		{
			facesMerged = true;
			mv.RemoveLoop(provider, other.eyf, node.eyf);
		}
		mv.SwapNodes(created, node.eyd);
		mv.SwapNodes(twin, other);
		created.eye = node.GetSegment();
		twin.eye = other.eye;
		created.eyf = (twin.eyf = node.eyf);
		node.eyf.ezo = twin;
		if (!facesMerged)
		{
			mv.ext(provider, created, node.eyf);
		}
		return created;
	}

	public void RemoveFace(EntityProvider provider, mv.mz face)
	{
		// The walk begins at start.eyd and ends after start itself, so each node on the cycle is
		// visited once.
		mv.mw start = face.ezo;
		mv.mw next = start.eyd;
		mv.mw current;
		do
		{
			current = next;
			next = current.eyd;
			current.eyf = null;
			if (current.GetLoop() != null)
			{
				// In a do-while, continue jumps to the loop test, so a node that still has a loop
				// is only detached from this face and the walk still ends at start.
				continue;
			}
			if (current.eyc == current)
			{
				mv.RemoveSegment(provider, current.eye, null);
			}
			else
			{
				current.eye.ezb = current.eyc;
				mv.SwapNodes(current, current.GetLeft());
			}
			mv.mw twin = current.eyb;
			if (twin.eyc == twin)
			{
				mv.RemoveSegment(provider, twin.eye, null);
			}
			else
			{
				twin.eye.ezb = twin.eyc;
				mv.SwapNodes(twin, twin.GetLeft());
			}
			mv.RemoveNode(provider, current);
		}
		while (current != start);
		// The record is spliced out of the doubly linked ezm/ezn list before it is released.
		mv.mz previousFace = face.ezm;
		mv.mz nextFace = face.ezn;
		nextFace.ezm = previousFace;
		previousFace.ezn = nextFace;
		provider.Release<mv.mz>(ref face);
	}

	public void MergeCloseVertices(EntityProvider provider, int maxEdgeCount)
	{
		// faceRing acts as the list head: iteration starts at its ezn and stops on returning to
		// it. Faces with ezs unset are skipped.
		for (mv.mz face = faceRing.ezn; face != faceRing; face = face.ezn)
		{
			if (!face.ezs)
			{
				continue;
			}
			mv.mw current = face.ezo;
			mv.mx start = current.eye;
			while (true)
			{
				mv.mw next = current.eyd;
				mv.mw twin = current.eyb;
				if (twin != null && twin.eyf != null && twin.eyf.ezs)
				{
					int faceCount = face.CountNodes();
					int twinFaceCount = twin.eyf.CountNodes();
					// Joins two flagged faces across a shared pair when their node counts, minus
					// the two on the shared side, stay within maxEdgeCount (3 + 3 - 2 = 4 passes a
					// limit of 4), and both corners pass the counter-clockwise test.
					if (faceCount + twinFaceCount - 2 <= maxEdgeCount && MonotoneInterpolation.IsCounterClockwise(current.GetRightNeighbor().eye, current.eye, twin.eyd.eyd.eye) && MonotoneInterpolation.IsCounterClockwise(twin.GetRightNeighbor().eye, twin.eye, current.eyd.eyd.eye))
					{
						next = twin.eyd;
						RemoveNode(provider, twin);
						// current is cleared so the end test is skipped, and the walk resumes at
						// the old twin.eyd.
						current = null;
					}
				}
				if (current != null && current.eyd.eye == start)
				{
					break;
				}
				current = next;
			}
		}
	}

	/// <summary>
	/// Conditional("DEBUG") drops every call to this method from builds without that symbol. The
	/// method only walks each cycle and the vertexTree ring, so a broken link shows up as a null
	/// dereference or as a loop that never ends.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG")]
	public void ValidateStructure()
	{
		mv.mz face = faceRing;
		mv.mz nextFace;
		while ((nextFace = face.ezn) != faceRing)
		{
			mv.mw faceEdge = nextFace.ezo;
			do
			{
				faceEdge = faceEdge.eyd;
			}
			while (faceEdge != nextFace.ezo);
			face = nextFace;
		}
		mv.mx edge = edgeRing;
		mv.mx nextEdge;
		while ((nextEdge = edge.eza) != edgeRing)
		{
			mv.mw edgeNode = nextEdge.ezb;
			do
			{
				edgeNode = edgeNode.eyc;
			}
			while (edgeNode != nextEdge.ezb);
			edge = nextEdge;
		}
		mv.mw node = vertexTree;
		mv.mw nextNode;
		while ((nextNode = node.eya) != vertexTree)
		{
			node = nextNode;
		}
	}
}
