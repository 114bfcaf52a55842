using System.Collections.Generic;
using Xunit;

namespace Calbedex.Tests.Folder009
{
    // The heap behind SortedPool: items come out in the comparer's order, and a handle removes one.
    public class IndexedPriorityQueueTests
    {
        [Fact]
        public void ItemsComeOutInOrderWithoutTheOneRemovedByItsHandle()
        {
            var queue = new IndexedPriorityQueue<string>(2, (a, b) => string.CompareOrdinal(a, b) <= 0);
            foreach (var item in new[] { "m", "c", "x" })
                queue.Enqueue(item);
            queue.Heapify();
            var handle = queue.Enqueue("k");
            queue.Enqueue("a");
            queue.Enqueue("t");

            queue.Remove(handle);
            queue.Enqueue("p");

            var order = new List<string>();
            while (!queue.IsEmpty())
                order.Add(queue.Dequeue());
            Assert.Equal(new[] { "a", "c", "m", "p", "t", "x" }, order);
        }
    }
}
