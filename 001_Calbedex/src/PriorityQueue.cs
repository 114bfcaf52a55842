/*
 * Binary heap whose entries can be removed through handles, ordered by a comparer that returns
 * true when its first item belongs above its second. heap maps 1-based positions to node ids, and
 * each HeapNode stores its current position, so the handle returned by Enqueue can find its item
 * in Remove. Freed nodes are chained through Index into a free list for reuse. Items added before
 * Heapify are only appended, so Dequeue and Peek give the top item only after Heapify has run.
 */
using System;

internal sealed class PriorityQueue<T> where T : class
{
    public PriorityQueue(int capacity, PriorityQueue<T>.ItemComparer comparer)
    {
        this.comparer = comparer;
        this.heap = new int[capacity + 1];
        this.nodes = new PriorityQueue<T>.HeapNode[capacity + 1];
        this.count = 0;
        this.capacity = capacity;
        this.freeHead = 0;
        this.isHeap = false;
        // Slot 1 starts filled with an empty node, so Peek and Dequeue on an empty queue return
        // null instead of failing.
        this.heap[1] = 1;
        this.nodes[1] = new PriorityQueue<T>.HeapNode();
    }

    public bool IsEmpty()
    {
        return this.count == 0;
    }

    private void SiftDown(int position)
    {
        int node = this.heap[position];
        while (true)
        {
            int child = position << 1;
            bool useRight = child < this.count && this.comparer(this.nodes[this.heap[child + 1]].Value, this.nodes[this.heap[child]].Value);
            if (useRight)
            {
                child++;
            }
            int childNode = this.heap[child];
            // heap[child] is read before the child > count check; Enqueue grows the arrays
            // whenever 2 * count would pass capacity, which keeps that read in range.
            bool done = child > this.count || this.comparer(this.nodes[node].Value, this.nodes[childNode].Value);
            if (done)
            {
                break;
            }
            // The held node is placed only once, at the end; each child shifted up has its Index
            // updated so handles stay correct.
            this.heap[position] = childNode;
            this.nodes[childNode].Index = position;
            position = child;
        }
        this.heap[position] = node;
        this.nodes[node].Index = position;
    }

    private void SiftUp(int position)
    {
        int node = this.heap[position];
        while (true)
        {
            int parent = position >> 1;
            int parentNode = this.heap[parent];
            // parent == 0 short-circuits at the root, so slot 0 is never compared.
            bool done = parent == 0 || this.comparer(this.nodes[parentNode].Value, this.nodes[node].Value);
            if (done)
            {
                break;
            }
            this.heap[position] = parentNode;
            this.nodes[parentNode].Index = position;
            position = parent;
        }
        this.heap[position] = node;
        this.nodes[node].Index = position;
    }

    public void Heapify()
    {
        for (int i = this.count; i >= 1; i--)
        {
            this.SiftDown(i);
        }
        this.isHeap = true;
    }

    public IntMask Enqueue(T item)
    {
        int newCount;
        this.count = (newCount = this.count + 1);
        int position = newCount;
        // Example: with capacity 4, a third item gives 3 * 2 = 6 > 4, so capacity becomes 8 and
        // both arrays become 9 long.
        if (position * 2 > this.capacity)
        {
            this.capacity <<= 1;
            Array.Resize<int>(ref this.heap, this.capacity + 1);
            Array.Resize<PriorityQueue<T>.HeapNode>(ref this.nodes, this.capacity + 1);
        }
        int node;
        // Recycled ids come from the free list; otherwise the id equals the new position.
        if (this.freeHead == 0)
        {
            node = position;
        }
        else
        {
            node = this.freeHead;
            this.freeHead = this.nodes[node].Index;
        }
        this.heap[position] = node;
        if (this.nodes[node] == null)
        {
            this.nodes[node] = new PriorityQueue<T>.HeapNode
            {
                Value = item,
                Index = position
            };
        }
        else
        {
            this.nodes[node].Index = position;
            this.nodes[node].Value = item;
        }
        if (this.isHeap)
        {
            this.SiftUp(position);
        }
        return new IntMask
        {
            Value = node
        };
    }

    public T Dequeue()
    {
        int node = this.heap[1];
        T value = this.nodes[node].Value;
        if (this.count > 0)
        {
            // The last item fills the root before the old node is freed, so when only one item
            // remained, the freed node's Index ends up as the free-list link and not 1.
            this.heap[1] = this.heap[this.count];
            this.nodes[this.heap[1]].Index = 1;
            this.nodes[node].Value = default(T);
            this.nodes[node].Index = this.freeHead;
            this.freeHead = node;
            int remaining;
            this.count = (remaining = this.count - 1);
            if (remaining > 0)
            {
                this.SiftDown(1);
            }
        }
        return value;
    }

    public T Peek()
    {
        return this.nodes[this.heap[1]].Value;
    }

    public void Remove(IntMask handle)
    {
        int node = handle.Value;
        int position = this.nodes[node].Index;
        this.heap[position] = this.heap[this.count];
        this.nodes[this.heap[position]].Index = position;
        int remaining;
        this.count = (remaining = this.count - 1);
        if (position <= remaining)
        {
            // The item moved into the hole goes up if its parent would not be placed above it, and
            // down otherwise. When the removed item was the last one, position exceeds remaining
            // and nothing moves.
            bool moveUp = position > 1 && !this.comparer(this.nodes[this.heap[position >> 1]].Value, this.nodes[this.heap[position]].Value);
            if (moveUp)
            {
                this.SiftUp(position);
            }
            else
            {
                this.SiftDown(position);
            }
        }
        this.nodes[node].Value = default(T);
        this.nodes[node].Index = this.freeHead;
        this.freeHead = node;
    }

    private PriorityQueue<T>.ItemComparer comparer;

    private int[] heap;

    private PriorityQueue<T>.HeapNode[] nodes;

    private int count;

    private int capacity;

    private int freeHead;

    private bool isHeap;

    public delegate bool ItemComparer(T first, T second);

    internal sealed class HeapNode
    {
        internal T Value;

        internal int Index;
    }
}
