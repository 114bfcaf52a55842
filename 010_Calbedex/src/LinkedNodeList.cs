internal sealed partial class LinkedNodeList<T> where T : class
{
    /// <summary>
    /// This is the pool that removed nodes, and the head during Clear, are handed back to.
    /// </summary>
    private RepositoryBase repository;
    /// <summary>
    /// Supplied by the caller and used by FindNode to decide when a node's value matches the item
    /// sought.
    /// </summary>
    private EqualityPredicate predicate;
    /// <summary>
    /// The nodes form a ring that starts and ends at head. Loops stop on reaching head again, and
    /// an empty list is head linked to itself.
    /// </summary>
    private Node head;

    public LinkedNodeList(RepositoryBase repository, EqualityPredicate predicate)
    {
        this.repository = repository;
        this.predicate = predicate;
        Initialize();
    }

    public bool IsEmpty()
    {
        return head.next == head;
    }

    public void Clear()
    {
        // Every node and then the head go back to the repository, and a new empty ring is made.
        var node = head.next;
        while (node != head)
        {
            // The successor is saved first, because the node is then handed to the repository by
            // reference.
            var next = node.next;
            repository.Populate<Node>(ref node);
            node = next;
        }
        repository.Populate<Node>(ref head);
        Initialize();
    }

    public Node Find(T item)
    {
        return FindFrom(head, item);
    }

    /// <summary>
    /// Walks forward from head until the predicate matches, or until it reaches a node whose value
    /// is null, which it then returns. Callers must check the returned node's value to tell a match
    /// from a miss.
    /// </summary>
    public Node FindNode(T item)
    {
        var node = head;
        do
        {
            node = node.next;
            if (node.value == null)
            {
                break;
            }
        } while (!predicate(item, node.value));
        return node;
    }

    public Node First()
    {
        return head.next;
    }

    /// <summary>
    /// The node must currently be in this list and must not be head. Its neighbours are linked to
    /// each other before it returns to the pool.
    /// </summary>
    public void Remove(Node node)
    {
        node.next.previous = node.previous;
        node.previous.next = node.next;
        repository.Populate<Node>(ref node);
    }

    public sealed class Node : IMergeable<Node>
    {
        internal T value;
        internal Node previous;
        internal Node next;

        public T Value()
        {
            return value;
        }

        public Node Previous()
        {
            return previous;
        }

        public Node Next()
        {
            return next;
        }

        /// <summary>
        /// Both Merge and Combine clear the value and the links, so a pooled node keeps no
        /// references to old items or neighbours.
        /// </summary>
        public void Merge(RepositoryBase repository)
        {
            value = default(T);
            previous = null;
            next = null;
        }

        public void Combine(RepositoryBase repository)
        {
            value = default(T);
            previous = null;
            next = null;
        }
    }

    public delegate bool EqualityPredicate(T first, T second);
}
