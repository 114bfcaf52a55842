/*
 * Declares two independent types. Pair3 is a read-only pair with value equality, a combined hash
 * and "{ a = b }" text. Bounds2D is a long-integer rectangle stored as min and max edges, with
 * size, centre, containment, intersection and conversion to a four-point polygon.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace SolteNex
{
    internal sealed class Pair3<T0, T1>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly T0 item1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly T1 item2;

        [DebuggerHidden]
        public Pair3(T0 item1, T1 item2)
        {
            this.item1 = item1;
            this.item2 = item2;
        }

        public T0 First()
        {
            return this.item1;
        }

        public T1 Second()
        {
            return this.item2;
        }

        [DebuggerHidden]
        public override bool Equals(object obj)
        {
            // Pair3 does not overload !=, so this compares references; the same instance is equal
            // at once, and null or another type gives false.
            if (this != obj)
            {
                Pair3<T0, T1> @object = obj as Pair3<T0, T1>;
                if (@object != null && EqualityComparer<T0>.Default.Equals(this.item1, @object.item1))
                {
                    return EqualityComparer<T1>.Default.Equals(this.item2, @object.item2);
                }
                return false;
            }
            return true;
        }

        [DebuggerHidden]
        public override int GetHashCode()
        {
            // Mixes both items' default hashes with a fixed seed and multiplier, so pairs that are
            // equal under the default comparers get equal hashes.
            int num = -1133920907;
            num = num * -1521134295 + EqualityComparer<T0>.Default.GetHashCode(this.item1);
            return num * -1521134295 + EqualityComparer<T1>.Default.GetHashCode(this.item2);
        }

        [DebuggerHidden]
        public override string ToString()
        {
            // A null item becomes a null string, which string.Format writes as empty: Pair3(1,
            // null) gives "{ 1 =  }". The doubled braces produce literal braces.
            string text = this.item1 == null ? null : this.item1.ToString();
            string text2 = this.item2 == null ? null : this.item2.ToString();
            return string.Format(null, "{{ {0} = {1} }}", text, text2);
        }
    }

    internal struct Bounds2D
    {
        public long minX;

        public long minY;

        public long maxX;

        public long maxY;

        public Bounds2D(long left, long top, long right, long bottom)
        {
            minX = left;
            minY = top;
            maxX = right;
            maxY = bottom;
        }

        /// <summary>
        /// true gives an all-zero rectangle. false gives an inverted one, with min at long.MaxValue
        /// and max at long.MinValue, which IsDegenerate reports as degenerate.
        /// </summary>
        public Bounds2D(bool initialise)
        {
            if (initialise)
            {
                minX = 0L;
                minY = 0L;
                maxX = 0L;
                maxY = 0L;
            }
            else
            {
                minX = long.MaxValue;
                minY = long.MaxValue;
                maxX = long.MinValue;
                maxY = long.MinValue;
            }
        }

        public Bounds2D(Bounds2D rect)
        {
            minX = rect.minX;
            minY = rect.minY;
            maxX = rect.maxX;
            maxY = rect.maxY;
        }

        /// <summary>
        /// Width and Height are signed differences and are not made absolute.
        /// </summary>
        public long Width()
        {
            return maxX - minX;
        }

        /// <summary>
        /// SetWidth and SetHeight keep the min edge fixed and move the max edge.
        /// </summary>
        public void SetWidth(long width)
        {
            maxX = minX + width;
        }

        public long Height()
        {
            return maxY - minY;
        }

        public void SetHeight(long height)
        {
            maxY = minY + height;
        }

        /// <summary>
        /// True when either size is zero or negative; for example (0,0,5,0) has maxY not above
        /// minY, so it is degenerate.
        /// </summary>
        public bool IsDegenerate()
        {
            if (maxY > minY)
            {
                return maxX <= minX;
            }

            return true;
        }

        public IntPoint Center()
        {
            // Integer division truncates toward zero: x from 0 to 5 gives 2, and x from -5 to 0
            // gives -2.
            long x = (minX + maxX) / 2L;
            long y = (minY + maxY) / 2L;
            return new IntPoint(x, y);
        }

        public bool Contains(IntPoint position)
        {
            // The point test is strict, so edge points are outside: in (0,0,10,10), (5,5) is
            // inside but (0,5) is not.
            if (position.X > minX && position.X < maxX && position.Y > minY)
            {
                return position.Y < maxY;
            }

            return false;
        }

        public bool Contains(Bounds2D r)
        {
            // The rectangle test is inclusive, so a rectangle contains itself.
            if (r.minX >= minX && r.maxX <= maxX && r.minY >= minY)
            {
                return r.maxY <= maxY;
            }

            return false;
        }

        public bool Intersects(Bounds2D r2)
        {
            // Touching edges count as intersecting: for (0,0,5,5) and (5,0,10,5), max(0,5)=5 ≤
            // min(5,10)=5.
            if (Math.Max(minX, r2.minX) <= Math.Min(maxX, r2.maxX))
            {
                return Math.Max(minY, r2.minY) <= Math.Min(maxY, r2.maxY);
            }

            return false;
        }

        /// <summary>
        /// Returns the four corner points of the rectangle.
        /// </summary>
        public ItemList ToPolygon()
        {
            // The corners are added in order around the edge: (min,min), (max,min), (max,max),
            // (min,max).
            ItemList list = new ItemList(4);
            list.Add(new IntPoint(minX, minY));
            list.Add(new IntPoint(maxX, minY));
            list.Add(new IntPoint(maxX, maxY));
            list.Add(new IntPoint(minX, maxY));
            return list;
        }
    }
}
