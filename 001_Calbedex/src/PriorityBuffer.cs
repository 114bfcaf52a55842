using System;
using System.Collections.Generic;

/// <summary>
/// Items added before Sort go into an array ordered once by index; items added after Sort go to the
/// heap. Reads take whichever of the two sources holds the smaller item.
/// </summary>
internal sealed class PriorityBuffer<T> where T : class
{
    private PriorityQueue<T>.ItemComparer m_Comparer;
    private PriorityQueue<T> m_Heap;
    private T[] m_Items;
    private int[] m_ItemIndices;
    private int m_Count;
    private int m_top;
    private bool m_IsSorted;

    public PriorityBuffer(int initialCapacity, PriorityQueue<T>.ItemComparer comparer)
    {
        m_Comparer = comparer;
        m_Heap = new PriorityQueue<T>(initialCapacity, comparer);
        m_Items = new T[initialCapacity];
        m_Count = 0;
        // m_top is the array capacity until Sort; afterwards it equals the sorted count.
        m_top = initialCapacity;
        m_IsSorted = false;
    }

    public bool IsEmpty() => m_Count == 0 ? m_Heap.IsEmpty() : false;

    private static void Swap(ref int first, ref int second)
    {
        var temp = first;
        first = second;
        second = temp;
    }

    public void Sort()
    {
        var stack = new Stack<SortRange>();
        // Fixed seed for a linear congruential generator, so pivot choice is the same on every run
        // for the same input.
        var randomState = 2016473283U;
        var start = 0;
        var end = m_Count - 1;
        // Sorting permutes these indices, never m_Items itself, so handles returned by Add stay
        // valid.
        m_ItemIndices = new int[m_Count + 1];
        var counter = 0;
        for (var index = start; index <= end; ++index)
        {
            m_ItemIndices[index] = counter++;
        }
        stack.Push(new SortRange
        {
            Start = start,
            End = end
        });
        while (stack.Count > 0)
        {
            var splitTreeState = stack.Pop();
            start = splitTreeState.Start;
            end = splitTreeState.End;
            // Ranges of more than eleven items are partitioned; smaller ones fall through to
            // insertion sort below.
            while (end > start + 10)
            {
                randomState = randomState * 1539415821U + 1U;
                // Random pivot in [start, end], moved to start; index1 keeps the pivot's item
                // index.
                var randomIndex = start + (int)(randomState % (uint)(end - start + 1));
                var index1 = m_ItemIndices[randomIndex];
                m_ItemIndices[randomIndex] = m_ItemIndices[start];
                m_ItemIndices[start] = index1;
                var index2 = start - 1;
                var index3 = end + 1;
                while (true)
                {
                    ++index2;
                    if (m_Comparer(m_Items[m_ItemIndices[index2]], m_Items[index1]))
                    {
                        do
                        {
                            --index3;
                        }
                        while (!m_Comparer(m_Items[index1], m_Items[m_ItemIndices[index3]]));
                        Swap(ref m_ItemIndices[index2], ref m_ItemIndices[index3]);
                        if (index2 >= index3)
                            break;
                    }
                }
                Swap(ref m_ItemIndices[index2], ref m_ItemIndices[index3]);
                // The larger side is pushed and the smaller one is processed next, keeping the
                // stack depth logarithmic.
                if (index2 - start < end - index3)
                {
                    stack.Push(new SortRange
                    {
                        Start = index3 + 1,
                        End = end
                    });
                    end = index2 - 1;
                }
                else
                {
                    stack.Push(new SortRange
                    {
                        Start = start,
                        End = index2 - 1
                    });
                    start = index3 + 1;
                }
            }
            var index = start + 1;
            for (; index <= end; ++index)
            {
                var itemIndex = m_ItemIndices[index];
                var index2 = index;
                for (; index2 > start && !m_Comparer(m_Items[itemIndex], m_Items[m_ItemIndices[index2 - 1]]); --index2)
                {
                    m_ItemIndices[index2] = m_ItemIndices[index2 - 1];
                }
                m_ItemIndices[index2] = itemIndex;
            }
        }
        // The minimum ends up at the highest sorted index, so TakeMinimum reads from m_Count - 1
        // and shrinks m_Count.
        m_top = m_Count;
        m_IsSorted = true;
        m_Heap.Heapify();
    }

    public IntMask Add(T item)
    {
        // After Sort the array is fixed, so new items go to the heap and get that heap's handle.
        if (m_IsSorted)
            return m_Heap.Enqueue(item);
        var num1 = m_Count;
        var num2 = m_Count + 1;
        m_Count = num2;
        // Doubling keeps a free slot: with m_top 4 and a third item, num2 is 3 and the array stays
        // 4; the fourth item makes it 8.
        if (num2 >= m_top)
        {
            m_top <<= 1;
            Array.Resize(ref m_Items, m_top);
        }
        m_Items[num1] = item;
        // Array handles are negative, -(index + 1), so index 0 becomes -1 and never collides with
        // non-negative heap handles.
        return new IntMask()
        {
            Value = -(num1 + 1)
        };
    }

    public T TakeMinimum()
    {
        // Once the sorted part is drained, only the heap remains.
        if (m_Count == 0)
            return m_Heap.Dequeue();
        var sortedItem = m_Items[m_ItemIndices[m_Count - 1]];
        if (!m_Heap.IsEmpty())
        {
            var heapItem = m_Heap.Peek();
            if (m_Comparer(heapItem, sortedItem))
                return m_Heap.Dequeue();
        }
        // Skips trailing slots cleared by Remove so the next read lands on a live item.
        do
        {
            --m_Count;
            if (m_Count <= 0)
                break;
        }
        while (m_Items[m_ItemIndices[m_Count - 1]] == null);
        return sortedItem;
    }

    public T PeekMinimum()
    {
        if (m_Count == 0)
            return m_Heap.Peek();
        var sortedItem = m_Items[m_ItemIndices[m_Count - 1]];
        if (!m_Heap.IsEmpty())
        {
            var heapItem = m_Heap.Peek();
            if (m_Comparer(heapItem, sortedItem))
                return heapItem;
        }
        return sortedItem;
    }

    public void Remove(IntMask itemHandle)
    {
        var num = itemHandle.Value;
        if (num >= 0)
        {
            m_Heap.Remove(itemHandle);
        }
        else
        {
            // Clearing leaves a null hole; only holes at the current minimum end are trimmed now,
            // others are skipped later by TakeMinimum.
            var index = -(num + 1);
            m_Items[index] = default;
            while (m_Count > 0 && m_Items[m_ItemIndices[m_Count - 1]] == null)
                --m_Count;
        }
    }

    private struct SortRange
    {
        internal int Start;
        internal int End;
    }
}
