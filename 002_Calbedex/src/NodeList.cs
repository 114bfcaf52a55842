internal sealed partial class NodeList<T0> where T0 : class
{
    /// <summary>
    /// Receives every node this list gives up, including old heads.
    /// </summary>
    StateHandlerBase stateHandler;
    /// <summary>
    /// Sentinel node of a circular doubly linked ring; its Value stays default, so it is null.
    /// </summary>
    ListNode head;
    KeyEquality equality;

    public NodeList(StateHandlerBase stateHandler, KeyEquality comparer)
    {
        this.stateHandler = stateHandler;
        this.equality = comparer;

        CreateList();
    }

    public bool IsEmpty()
    {
        // The ring is empty when the sentinel links only to itself.
        return head.Next == head;
    }

    public void Clear()
    {
        // Every node and then the head go back to the state handler, and a new empty ring is made.
        ListNode node = head.Next;
        while (node != head)
        {
            // Next is read before Hydrate because that call takes the node by ref and may alter it
            // or its links.
            ListNode next = node.Next;
            stateHandler.Hydrate(ref node);
            node = next;
        }
        stateHandler.Hydrate(ref head);
        CreateList();
    }

    public ListNode Find(T0 item)
    {
        return FindNode(item);
    }

    public ListNode FindNode(T0 item)
    {
        // The walk starts at the sentinel and ends at the first null Value. On a miss that is the
        // head itself, so callers compare the result with the head; on an empty ring the head
        // comes back at once.
        ListNode node = head;
        do {
            node = node.Next;
            if (node.Value == null) {
                break;
            }
        } while (!equality(item, node.Value));
        return node;
    }

    public ListNode First()
    {
        return head.Next;
    }

    public void Remove(ListNode node)
    {
        // The node must belong to this ring and must not be the head, or the ring breaks.
        node.Next.Previous = node.Previous;
        node.Previous.Next = node.Next;
        stateHandler.Hydrate(ref node);
    }

    private void CreateList()
    {
        head = new ListNode();
        head.Next = head;
        head.Previous = head;
    }

    public delegate bool KeyEquality(T0 first, T0 second);

    public sealed class ListNode : IStateHandler<ListNode>
    {
        internal T0 Value;
        internal ListNode Previous;
        internal ListNode Next;

        public T0 GetValue() { return Value; }
        public ListNode GetPrevious() { return Previous; }
        public ListNode GetNext() { return Next; }

        public void Save(StateHandlerBase handler)
        {
            // Both Save and Restore drop the value and links.
            Value = default(T0);
            Previous = null;
            Next = null;
        }

        public void Restore(StateHandlerBase handler)
        {
            Value = default(T0);
            Previous = null;
            Next = null;
        }
    }
}
