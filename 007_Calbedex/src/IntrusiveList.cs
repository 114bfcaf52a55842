internal sealed partial class IntrusiveList<T> where T : class
{
    private EntityProvider provider;
    private EqualityComparison comparison;
    /// <summary>
    /// Sentinel node the list is anchored on; the list counts as empty when its next link points
    /// back to it.
    /// </summary>
    private ListNode head;

    public IntrusiveList(EntityProvider provider, EqualityComparison comparison)
    {
        this.provider = provider;
        this.comparison = comparison;
        InitializeHead();
    }

    public bool IsEmpty()
    {
        return head.next == head;
    }

    /// <summary>
    /// head is passed by reference, so the provider can reset or replace the field itself.
    /// </summary>
    public void Clear()
    {
        provider.Release(ref head);
    }

    public ListNode Find(T value)
    {
        return FindFrom(head, value);
    }

    /// <summary>
    /// Walks forward from the node after head and stops at the first node whose value is null or
    /// that the comparison accepts, with value as the first argument. With no match, the
    /// null-valued node reached is returned, not null.
    /// </summary>
    public ListNode FindNode(T value)
    {
        ListNode node = head;
        do
        {
            node = node.next;
            if (node.value == null)
                break;
        } while (!comparison(value, node.value));
        return node;
    }

    public ListNode First()
    {
        return head.next;
    }

    /// <summary>
    /// The neighbours are relinked while the node's own links are still set; only then is the node
    /// handed back to the provider.
    /// </summary>
    public void RemoveNode(ListNode node)
    {
        node.next.previous = node.previous;
        node.previous.next = node.next;
        provider.Release(ref node);
    }

    public sealed class ListNode : ISyncable<ListNode>
    {
        internal T value;
        internal ListNode previous;
        internal ListNode next;

        public T GetValue()
        {
            return value;
        }

        public ListNode GetPrevious()
        {
            return previous;
        }

        public ListNode GetNext()
        {
            return next;
        }

        /// <summary>
        /// Reset and Detach both clear the value and both links.
        /// </summary>
        public void Reset(EntityProvider provider)
        {
            value = default(T);
            previous = null;
            next = null;
        }

        public void Detach(EntityProvider provider)
        {
            value = default(T);
            previous = null;
            next = null;
        }
    }

    public delegate bool EqualityComparison(T first, T second);
}
