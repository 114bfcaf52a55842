/*
 * Binary heap of class items that returns a handle for each item, so the item can later be
 * removed. The heap array maps 1-based positions to slot numbers. Each HeapNode stores its item
 * and current position. Freed slots are chained through Position, with 0 meaning the chain is
 * empty. The comparer returns true when its first argument should sit above its second. Enqueue
 * sifts only after Heapify has run, so items can be added in bulk and ordered once.
 */
using System;

internal sealed class IndexedPriorityQueue<T0> where T0 : class
{
    private PriorityComparer comparer;
    private int[] heap;
    private HeapNode[] nodes;
    private int count;
    private int capacity;
    private int freeHead;
    private bool isHeapified;
    public IndexedPriorityQueue(int initialCapacity, PriorityComparer priorityComparer)
    {
        comparer = priorityComparer;
        // Index 0 is unused, so each array is one longer than the capacity; node 1 exists from the
        // start, so Peek and Dequeue on an empty queue read a null Value.
        heap = new int[initialCapacity + 1];
        nodes = new HeapNode[initialCapacity + 1];
        count = 0;
        capacity = initialCapacity;
        freeHead = 0;
        isHeapified = false;
        heap[1] = 1;
        nodes[1] = new HeapNode();
    }
    public bool IsEmpty()
    {
        return count == 0;
    }
    private void SiftDown(int position)
    {
        int node = heap[position];

        while (true)
        {
            // heap[child] is read before the range check; Enqueue's growth rule keeps 2 * count
            // within the array.
            int child = position << 1;
            if (child < count && comparer(nodes[heap[child + 1]].Value, nodes[heap[child]].Value))
            {
                child++;
            }

            int childNode = heap[child];
            if (child > count || comparer(nodes[node].Value, nodes[childNode].Value))
            {
                heap[position] = node;
                nodes[node].Position = position;
                break;
            }

            heap[position] = childNode;
            nodes[childNode].Position = position;
            position = child;
        }
    }

    private void SiftUp(int position)
    {
        int node = heap[position];

        while (true)
        {
            int parent = position >> 1;
            int parentNode = heap[parent];
            // Short-circuiting keeps nodes[0], which is never set, from reaching the comparer once
            // the root is reached.
            if (parent == 0 || comparer(nodes[parentNode].Value, nodes[node].Value))
            {
                heap[position] = node;
                nodes[node].Position = position;
                break;
            }

            heap[position] = parentNode;
            nodes[parentNode].Position = position;
            position = parent;
        }
    }

    public void Heapify()
    {
        for (int position = count; position >= 1; position--)
        {
            SiftDown(position);
        }

        isHeapified = true;
    }

    public DepthLimit Enqueue(T0 item)
    {
        int position = ++count;
        // Grows before 2 * position passes capacity; for example, with capacity 4, a third item
        // doubles it to 8 and gives arrays of length 9.
        if (position * 2 > capacity)
        {
            capacity <<= 1;
            Array.Resize(ref heap, capacity + 1);
            Array.Resize(ref nodes, capacity + 1);
        }

        int slot;
        // Reuses the most recently freed slot, so a slot number from an old handle can come back
        // for a later item.
        if (freeHead == 0)
        {
            slot = position;
        }
        else
        {
            slot = freeHead;
            freeHead = nodes[slot].Position;
        }

        heap[position] = slot;
        if (nodes[slot] == null)
        {
            nodes[slot] = new HeapNode
            {
                Value = item,
                Position = position
            };
        }
        else
        {
            nodes[slot].Position = position;
            nodes[slot].Value = item;
        }

        if (isHeapified)
        {
            SiftUp(position);
        }

        return new DepthLimit
        {
            depth = slot
        };
    }

    public T0 Dequeue()
    {
        int slot = heap[1];
        T0 value = nodes[slot].Value;
        if (count > 0)
        {
            // The last slot fills the root, and the removed slot is pushed onto the free list.
            heap[1] = heap[count];
            nodes[heap[1]].Position = 1;
            nodes[slot].Value = null;
            nodes[slot].Position = freeHead;
            freeHead = slot;
            if (--count > 0)
            {
                SiftDown(1);
            }
        }

        return value;
    }

    public T0 Peek()
    {
        return nodes[heap[1]].Value;
    }

    public void Remove(DepthLimit handle)
    {
        int slot = handle.depth;
        int position = nodes[slot].Position;
        heap[position] = heap[count--];
        nodes[heap[position]].Position = position;
        int current = position;
        // Removing the last item needs no sift; otherwise the moved item sifts down if it is at
        // the root or its parent already precedes it, and sifts up otherwise.
        if (current <= count)
        {
            if (position <= 1 || comparer(nodes[heap[position >> 1]].Value, nodes[heap[position]].Value))
            {
                SiftDown(position);
            }
            else
            {
                SiftUp(position);
            }
        }

        nodes[slot].Value = null;
        nodes[slot].Position = freeHead;
        freeHead = slot;
    }

    public delegate bool PriorityComparer(T0 p0, T0 p1);

    internal sealed class HeapNode
    {
        internal T0 Value;

        internal int Position;
    }
}
