// Gaps of StringResolver's seed step, written from their callers. They are plain stand-ins: the
// cursor yields no values, and nothing here takes part in decoding a string.

/// <summary>A value source that can say whether it holds a current value.</summary>
internal interface IValidatable
{
    bool IsValid();
}

/// <summary>Marker for sources that hand out pages of values.</summary>
internal interface IPageProvider
{
}

internal static class TimestampSource
{
    /// <summary>The current time in ticks.</summary>
    internal static long pmg() => System.DateTime.UtcNow.Ticks;
}

internal static class ItemSource
{
    /// <summary>A cursor over an empty sequence of ints; it is its own enumerator.</summary>
    internal sealed class ItemSourceCursor : ITypedEnumerable<int>, IValueSource<int>
    {
        public int pnh;

        private readonly int state;

        public ItemSourceCursor(int state)
        {
            this.state = state;
        }

        public IValueSource<int> GetEnumerator() => this;

        public bool IsValid() => false;

        public int GetValue() => 0;

        public bool IsEnabled() => false;

        public object GetState() => state;

        public void Reset()
        {
        }
    }
}
