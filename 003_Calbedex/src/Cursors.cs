/// <summary>
/// Cursor contracts: cursors advance, yield and reset; sources create them; typed cursors add a
/// typed Value and Finish.
/// </summary>
internal interface ICursor
{
    bool Advance();
    object Value();
    void Reset();
}

internal interface ICursorSource
{
    ICursor CreateCursor();
}

internal interface IEnumerableSource<T> : ICursorSource
{
    ITypedCursor<T> GetEnumerator();
}

internal interface IFinishable
{
    void Finish();
}

internal interface ITypedCursor<T> : ICursor, IFinishable
{
    new T Value();
}
