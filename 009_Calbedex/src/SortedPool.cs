/*
 * Holds items in two phases. Before Sort, Add appends to a plain array and returns a handle with a
 * negative depth; Sort orders those items through an index permutation, and after that new items
 * go to an IndexedPriorityQueue. RemoveLast and PeekLast take from the end of the sorted array or
 * from the queue top, whichever the comparer ranks first, so both phases drain as one ordering.
 * Remove uses the sign of the handle to either clear an array slot or delete from the queue. order
 * exists only after Sort, so Sort must run before RemoveLast or PeekLast while count is non-zero.
 */
using System;
using System.Collections.Generic;

internal sealed class SortedPool<T> where T : class
{
    private IndexedPriorityQueue<T>.PriorityComparer compare;

    private IndexedPriorityQueue<T> queue;

    private T[] items;

    private int[] order;

    private int count;

    private int capacity;

    private bool sorted;

    public SortedPool(int initialCapacity, IndexedPriorityQueue<T>.PriorityComparer priorityComparer)
    {
        compare = priorityComparer;
        queue = new IndexedPriorityQueue<T>(initialCapacity, priorityComparer);
        items = new T[initialCapacity];
        count = 0;
        capacity = initialCapacity;
        sorted = false;
    }

    public bool HasNoItems()
    {
        // The pool is empty only when no array items remain and the queue is empty as well.
        if (count == 0)
        {
            return queue.IsEmpty();
        }

        return false;
    }

    private static void Swap(ref int a, ref int b)
    {
        int temp = a;
        a = b;
        b = temp;
    }

    public void Sort()
    {
        Stack<SortRange> stack = new Stack<SortRange>();
        // The fixed seed makes pivot choice, and so the final order of equally ranked items, the
        // same on every run.
        uint seed = 2016473283u;
        int low = 0;
        int high = count - 1;
        // order holds positions into items and starts as the identity; the items array itself is
        // never rearranged.
        order = new int[count + 1];
        int current = 0;
        for (int k = low; k <= high; k++)
        {
            order[k] = current;
            current++;
        }

        stack.Push(new SortRange
        {
            Low = low,
            High = high
        });
        while (stack.Count > 0)
        {
            SortRange range = stack.Pop();
            low = range.Low;
            high = range.High;
            int i;
            int j;
            while (high > low + 10)
            {
                // A linear congruential step that wraps in uint picks a pivot position in
                // low..high, and the pivot is then swapped to low.
                seed = seed * 1539415821 + 1;
                i = low + (int)((long)seed % (high - low + 1));
                current = order[i];
                order[i] = order[low];
                order[low] = current;
                i = low - 1;
                j = high + 1;
                while (true)
                {
                    i++;
                    // i skips elements the comparer does not rank ahead of the pivot, and j skips
                    // those the pivot does not rank ahead of. Lower-ranked items gather on the
                    // left, so the highest-ranked item ends at the end of order.
                    if (!compare(items[order[i]], items[current]))
                    {
                        continue;
                    }

                    do
                    {
                        j--;
                    } while (!compare(items[current], items[order[j]]));

                    Swap(ref order[i], ref order[j]);
                    if (i >= j)
                    {
                        break;
                    }
                }

                Swap(ref order[i], ref order[j]);
                // The larger side is pushed and the smaller one is handled in this loop, which
                // keeps the stack depth small.
                if (i - low < high - j)
                {
                    stack.Push(new SortRange
                    {
                        Low = j + 1,
                        High = high
                    });
                    high = i - 1;
                }
                else
                {
                    stack.Push(new SortRange
                    {
                        Low = low,
                        High = i - 1
                    });
                    low = j + 1;
                }
            }

            // Ranges of eleven or fewer entries are finished by insertion sort.
            i = low + 1;
            while (i <= high)
            {
                current = order[i];
                j = i;
                while (j > low && !compare(items[current], items[order[j - 1]]))
                {
                    order[j] = order[j - 1];
                    j--;
                }

                order[j] = current;
                i++;
            }
        }

        // The items array stops growing here, because every later Add goes to the queue.
        capacity = count;
        sorted = true;
        queue.Heapify();
    }

    public DepthLimit Add(T item)
    {
        if (sorted)
        {
            return queue.Enqueue(item);
        }

        // A handle encodes slot k as depth -(k + 1), so slot 0 gives -1 and slot 5 gives -6.
        // Remove sends non-negative depths to the queue instead.
        int index = count++;
        if (count >= capacity)
        {
            // Capacity doubles once count reaches it, so one slot always stays spare.
            capacity <<= 1;
            Array.Resize(ref items, capacity);
        }

        items[index] = item;
        return new DepthLimit
        {
            depth = -(index + 1)
        };
    }

    public T RemoveLast()
    {
        if (count == 0)
        {
            return queue.Dequeue();
        }

        T last = items[order[count - 1]];
        if (!queue.IsEmpty())
        {
            T top = queue.Peek();
            if (compare(top, last))
            {
                return queue.Dequeue();
            }
        }

        // count moves past the returned item and past any trailing slots that Remove has cleared,
        // so the next call sees a live item. The returned item's slot itself is not cleared.
        while (--count > 0 && (object)items[order[count - 1]] == null)
        {
        }

        return last;
    }

    public T PeekLast()
    {
        if (count == 0)
        {
            return queue.Peek();
        }

        T last = items[order[count - 1]];
        if (!queue.IsEmpty())
        {
            T top = queue.Peek();
            if (compare(top, last))
            {
                return top;
            }
        }

        return last;
    }

    public void Remove(DepthLimit handle)
    {
        int index = handle.depth;
        if (index >= 0)
        {
            queue.Remove(handle);
            return;
        }

        index = -(index + 1);
        items[index] = null;
        // Trailing slots are trimmed only after Sort, because order does not exist before it;
        // before sorting, the slot is just set to null.
        while (sorted && count > 0 && (object)items[order[count - 1]] == null)
        {
            count--;
        }
    }

    private struct SortRange
    {
        internal int Low;

        internal int High;
    }
}
