/// <summary>
/// Holds an optional untyped result that can be checked for, read and cleared.
/// </summary>
internal interface IResultHolder
{
    bool HasResult();

    object GetResult();

    void Clear();
}
